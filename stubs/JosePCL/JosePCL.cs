// Stand-in for the JosePCL library (not served by any registry here): only the two members that
// LicenseValidator calls. The signature check itself is handed on to the jose-jwt package.
using System;
using System.Security.Cryptography;

namespace JosePCL.Keys.Rsa
{
    public static class PublicKey
    {
        /// <summary>
        /// Reads a base64 SubjectPublicKeyInfo (blanks in the text are skipped by the decoder)
        /// into an RSA public key.
        /// </summary>
        public static RSA Load(string base64SubjectPublicKeyInfo)
        {
            var der = new DerReader(Convert.FromBase64String(base64SubjectPublicKeyInfo));
            der.Enter(0x30);                // SubjectPublicKeyInfo
            der.Skip(0x30);                 // AlgorithmIdentifier
            der.Enter(0x03);                // subjectPublicKey BIT STRING
            der.Position++;                 // unused-bits count
            der.Enter(0x30);                // RSAPublicKey
            var parameters = new RSAParameters
            {
                Modulus = der.ReadUnsignedInteger(),
                Exponent = der.ReadUnsignedInteger(),
            };
            RSA rsa = RSA.Create();
            rsa.ImportParameters(parameters);
            return rsa;
        }

        private class DerReader
        {
            private readonly byte[] data;
            public int Position;

            public DerReader(byte[] data)
            {
                this.data = data;
            }

            /// <summary>Reads a tag and its length, leaving the position at the content.</summary>
            public int Enter(byte tag)
            {
                if (data[Position++] != tag)
                {
                    throw new CryptographicException("Unexpected DER tag in the public key.");
                }
                int length = data[Position++];
                if (length > 0x7F)
                {
                    int count = length & 0x7F;
                    length = 0;
                    while (count-- > 0)
                    {
                        length = (length << 8) | data[Position++];
                    }
                }
                return length;
            }

            public void Skip(byte tag)
            {
                int length = Enter(tag);
                Position += length;
            }

            public byte[] ReadUnsignedInteger()
            {
                int length = Enter(0x02);
                // A leading zero only keeps the DER integer positive.
                while (length > 1 && data[Position] == 0)
                {
                    Position++;
                    length--;
                }
                var value = new byte[length];
                Array.Copy(data, Position, value, 0, length);
                Position += length;
                return value;
            }
        }
    }
}

namespace JosePCL
{
    public static class Jwt
    {
        /// <summary>
        /// Returns the payload JSON of an RS256 token signed by the key; throws for any other
        /// algorithm, a bad signature or text that is not a token.
        /// </summary>
        public static string Decode(string token, RSA key)
        {
            return Jose.JWT.Decode(token, key, Jose.JwsAlgorithm.RS256);
        }
    }
}
