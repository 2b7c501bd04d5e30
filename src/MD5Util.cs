using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;


/// <summary>
/// Hex MD5 of text encoded as UTF-8.
/// </summary>
public class MD5Util : MonoBehaviour {
    public static readonly MD5Util instance = new MD5Util(); //thread safety instance

    private MD5Util() {
        _md5Hash = MD5.Create();
    }

    private MD5 _md5Hash;

    public string GetMd5Hash(string input) {
        // Convert the input string to a byte array and compute the hash.
        byte[] data = _md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        var sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        for(int i = 0; i < data.Length; i++) {
            // "x2" gives two lowercase digits per byte, for example 10 becomes "0a", so the result
            // is always 32 characters.
            sBuilder.Append(data[i].ToString("x2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString();
    }

    public bool VerifyMd5Hash( string input, string hash ) {
        // Hash the input.
        string hashOfInput = GetMd5Hash(input);

        // Create a StringComparer an compare the hashes.
        StringComparer comparer = StringComparer.OrdinalIgnoreCase;

        // The comparison ignores case, so an uppercase hash also matches.
        return 0 == comparer.Compare(hashOfInput, hash);
    }
}
