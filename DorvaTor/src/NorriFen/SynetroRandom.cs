/*
 * Supplies random integers and strings drawn from cryptographic randomness. Each integer helper
 * builds a fresh System.Random seeded by CryptoSeed on every call, while String pulls four fresh
 * bytes for each character.
 */
using System;
using System.Security.Cryptography;

namespace NorriFen
{
    [System.Serializable]
    public class SynetroRandom
    {
        public static int GetInRange(int min, int max)
        {
            // Each call seeds a new generator from a cryptographic source.
            // The upper bound is exclusive, so GetInRange(0, 2) yields only 0 or 1.
            System.Random _random = new System.Random(CryptoSeed());
            return _random.Next(min, max);
        }
        public static int GetRandomInt()
        {
            System.Random _random = new System.Random(CryptoSeed());
            // The upper bound of Next is exclusive, so int.MaxValue itself is never returned.
            return _random.Next(int.MinValue, int.MaxValue);
        }

        public static int GetIntUntil(int max)
        {
            System.Random _random = new System.Random(CryptoSeed());
            // Returns a value from 0 up to max - 1. A max of 0 returns 0, and a negative max makes
            // Next throw.
            return _random.Next(max);
        }

        private static int CryptoSeed()
        {
            byte[] buffer = new byte[4];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(buffer);
            }
            // The mask clears the sign bit so the seed falls between 0 and int.MaxValue; bytes
            // reading as -1 become int.MaxValue.
            return BitConverter.ToInt32(buffer, 0) & int.MaxValue;
        }

        public static string String(int length, bool specialCharacter)
        {
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            byte[] tmpBuffer = new byte[4];

            string basics = string.Empty;
            if(specialCharacter)
            {
                basics  = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!@#$%^&*()_+=-,.<>:;|'";
            }
            else
            {
                basics  = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            }
            // A length of 0 produces an empty string without reading any bytes.
            char[] bucket = new char[length];
            for (int i = 0; i < bucket.Length; i++) 
            {
                rng.GetBytes(tmpBuffer);
                uint randValue = BitConverter.ToUInt32(tmpBuffer, 0);
                // The unsigned value is reduced modulo the character count, so with the
                // 62-character set, 125 picks index 1.
                bucket[i] = basics[(int)(randValue % (uint)basics.Length)];
            }
            return new string(bucket);
        }
    }
}
