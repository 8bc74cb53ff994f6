/*
 * A selectable language with id, display name and image; ToString returns the name, so it displays
 * by name wherever it is converted to text.
 */
using System.Drawing;

namespace BMS.MVVM.ViewModels
{
    public class Language
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Image Image { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
