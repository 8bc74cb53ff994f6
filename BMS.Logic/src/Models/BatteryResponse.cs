/*
 * Base for decoded replies: Read consumes a reply's bytes from a queue, and ToString gives a plain
 * "OK".
 */
using System.Collections.Generic;

namespace BMS.Logic.Models
{
    public abstract class BatteryResponse
    {
        public string Raw { get; set; }

        public virtual void Read(Queue<byte> queue)
        {
        }

        public override string ToString()
        {
            return "OK";
        }
    }
}
