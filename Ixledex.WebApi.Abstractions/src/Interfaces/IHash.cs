using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Ixledex.WebApi.Abstractions.Interfaces
{
    /// <summary>
    /// An object carrying the hash of its own state.
    /// </summary>
    public interface IHash
    {
        string Hash { get; set; }
    }

    /// <summary>
    /// An object that computes, stores and returns the hash of its state.
    /// </summary>
    public interface IHashObject
    {
        string SetHash();
    }

    public static class HashExtensions
    {
        /// <summary>
        /// SHA-256 of the UTF-8 text as 64 lowercase hex characters.
        /// </summary>
        public static string Sha256(this string text)
            => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(text)));

        public static void AddRange<T>(this ISet<T> set, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                set.Add(item);
            }
        }
    }
}
