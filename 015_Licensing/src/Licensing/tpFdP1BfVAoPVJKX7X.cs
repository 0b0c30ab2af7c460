/*
 * Verifies licence data with RSA and a PKCS#1 v1.5 signature check, using its own
 * arbitrary-precision unsigned integers. EvaluationLicense only carries an owner and a key string.
 * LicenseTokenizer holds the key components as TokenReader numbers, loaded either by FromXmlString
 * or by ImportParameters, and a key must be loaded before any operation runs. A signature check
 * flows from bytes to a TokenReader, through ModPow with the public exponent, back to bytes
 * left-padded to the key length, and then through the padding parser. TokenReader keeps its value
 * as little-endian 32-bit words and hands real arithmetic to BigNumberArithmetic; all messages and
 * element names come from ResourceCrypto by number.
 */
using System;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.IO;
using System.Resources;
using System.ComponentModel;
using System.Text;
using System.Xml;
using MessageCatalog;
namespace Licensing
{
		internal partial class DiscoveryLicenseProvider : LicenseProvider
  {
    private partial class LicenseValidationHost
    {
      public LicenseValidationHost()
        {
        }
    }

    /// <summary>
    /// A License whose LicenseKey is the string given at construction; Dispose releases nothing
    /// because the class holds no unmanaged resources.
    /// </summary>
    internal class EvaluationLicense : License
    {
      private object owner;
      private string key;
      internal object state;

      public EvaluationLicense(object owner, string key)
      {
        this.owner = owner;
        this.key = key;
      }

      /// <summary>
      /// Получает ключ, соответствующий текущей лицензии.
      /// </summary>
      /// <returns>
      /// Ключ, соответствующий текущей лицензии.
      /// </returns>
            public override string LicenseKey
      {
        get
        {
          return key;
        }
      }

      /// <summary>
/// Освобождает все ресурсы, используемые компонентом <see cref="T:System.ComponentModel.License"/>.
/// </summary>
            public override void Dispose()
      {
      }
    }

    /// <summary>
    /// RSA subclass doing raw modular exponentiation on TokenReader values; every block it accepts
    /// or returns is exactly keyLength bytes, big-endian.
    /// </summary>
    internal class LicenseTokenizer : RSA
    {
      /// <summary>
      /// Expected bytes right after the padding separator; its length plus 16 hash bytes gives the
      /// only tail length the verifier accepts.
      /// </summary>
      internal static byte[] DigestInfoPrefix = { 48, 32, 48, 12, 6, 8, 42, 134, 72, 134, 247, 13, 2, 0, 5, 0, 4, 16 };
      private const int SignatureBlockType = 0x00000001;
      private const int EncryptionBlockType = 0x00000002;
      /// <summary>
      /// Key size in bytes, not bits; KeySize multiplies by 8.
      /// </summary>
      internal int keyLength;
      /// <summary>
      /// Key components; any of them stays null until it is loaded, and the private ones may stay
      /// null for a public-only key.
      /// </summary>
      internal TokenReader modulus;
      internal TokenReader exponent;
      internal TokenReader p;
      internal TokenReader q;
      internal TokenReader dp;
      internal TokenReader dq;
      internal TokenReader inverseQ;
      internal TokenReader d;

      public LicenseTokenizer()
      {
        // 256 bytes, so KeySize reports 2048 bits.
        keyLength = 256;
      }

      // Constructor accepting key size
      public LicenseTokenizer(int size)
      {
        // Bits to bytes, e.g. 1024 gives a keyLength of 128; a size not divisible by 8 is
        // truncated.
        keyLength = size / 8;
      }

            public override void FromXmlString(string xmlString)
      {
        var pDoc = new XmlTextReader(new StringReader(xmlString));
        pDoc.DtdProcessing = DtdProcessing.Ignore;
        // Every component is cleared first, so an element missing from the XML leaves that
        // component null rather than keeping an older value.
        modulus = exponent = p = q = dp = dq = inverseQ = d = null;
        while (true)
        {
          // MoveToContent skips whitespace and comments; None means the end of input and finishes
          // the load.
          XmlNodeType nodeType = pDoc.MoveToContent();
          switch (nodeType)
          {
            case XmlNodeType.None:
              return;
            case XmlNodeType.Element:
              string name = pDoc.Name;
              // Element names are matched case-insensitively and their text is read as Base64; a
              // match consumes the text, so the loop just continues.
              if (TryReadElement(pDoc, name, ResourceCrypto.GetString(11062), ref modulus))
                  continue;
              if (TryReadElement(pDoc, name, ResourceCrypto.GetString(11080), ref exponent))
                  continue;
              if (TryReadElement(pDoc, name, ResourceCrypto.GetString(11100), ref p))
                  continue;
              if (TryReadElement(pDoc, name, ResourceCrypto.GetString(11106), ref q))
                  continue;
              if (TryReadElement(pDoc, name, ResourceCrypto.GetString(11112), ref dp))
                  continue;
              if (TryReadElement(pDoc, name, ResourceCrypto.GetString(11120), ref dq))
                  continue;
              if (TryReadElement(pDoc, name, ResourceCrypto.GetString(11128), ref inverseQ))
                  continue;
              if (TryReadElement(pDoc, name, ResourceCrypto.GetString(2940), ref d))
                  continue;

              // An unrecognised element has its text read and dropped, so unknown tags are skipped
              // rather than rejected.
              pDoc.ReadString();
              break;
            case XmlNodeType.EndElement:
              pDoc.ReadEndElement();
              break;
            // Any other content node, such as stray text at this level, makes the whole load fail.
            default:
              throw new ArgumentException();
          }
        }
      }

            public override void ImportParameters(RSAParameters parameters)
      {
        // Modulus and Exponent are required: the byte-array constructor reads the array length, so
        // a null value throws.
        modulus = new TokenReader(parameters.Modulus);
        exponent = new TokenReader(parameters.Exponent);
        p = parameters.P != null ? new TokenReader(parameters.P) : null;
        q = parameters.Q != null ? new TokenReader(parameters.Q) : null;
        dp = parameters.DP != null ? new TokenReader(parameters.DP) : null;
        dq = parameters.DQ != null ? new TokenReader(parameters.DQ) : null;
        inverseQ = parameters.InverseQ != null ? new TokenReader(parameters.InverseQ) : null;
        d = parameters.D != null ? new TokenReader(parameters.D) : null;
      }

            public override RSAParameters ExportParameters(bool includePrivateParams)
      {
        RSAParameters result = new RSAParameters();

        // ToByteArray drops leading zero bytes, so exported values can be shorter than keyLength.
        result.Modulus = modulus.ToByteArray();
        result.Exponent = exponent.ToByteArray();

        // Exporting private parameters needs every private component loaded; a null one throws on
        // dereference.
        if (includePrivateParams)
        {
          result.P = p.ToByteArray();
          result.Q = q.ToByteArray();
          result.DP = dp.ToByteArray();
          result.DQ = dq.ToByteArray();
          result.InverseQ = inverseQ.ToByteArray();
          result.D = d.ToByteArray();
        }
        return result;
      }

            public byte[] PublicOperation(byte[] data)
      {
        // Input must be exactly one key-length block; no padding or trimming is done here.
        if (data.Length != keyLength)
          throw new ArgumentException(ResourceCrypto.GetString(11148));
          
        if (modulus is null)
          throw new ArgumentException(ResourceCrypto.GetString(11220));
          
        TokenReader m = new TokenReader(data);
        // A value not below the modulus is rejected, since it would not survive the round trip
        // through the modular arithmetic.
        if (m >= modulus)
          throw new ArgumentException(ResourceCrypto.GetString(11246));
          
        byte[] cipher = m.ModPow(exponent, modulus).ToByteArray();
        // The exponentiation result loses leading zero bytes, so it is padded back to a full
        // block.
        return PadToLength(cipher, keyLength);
      }

            public byte[] PrivateOperation(byte[] cipher)
      {
        if (cipher.Length != keyLength)
          throw new ArgumentException(ResourceCrypto.GetString(11148));
          
        // Only d is used here; the CRT components are never consulted.
        if (d is null)
          throw new ArgumentException(ResourceCrypto.GetString(11292));
          
        TokenReader m = new TokenReader(cipher);
        if (m >= modulus)
          throw new ArgumentException(ResourceCrypto.GetString(11246));
          
        byte[] decrypted = m.ModPow(d, modulus).ToByteArray();
        return PadToLength(decrypted, keyLength);
      }

            public bool VerifyPkcs1Signature(byte[] hash, byte[] sig)
      {
        if (sig.Length != keyLength)
            return false;
        
        // Recovers the padded block with the public exponent; a well-formed block is 00 01, a run
        // of FF bytes, 00, then prefix and hash.
        byte[] pad = PublicOperation(sig);
        if (pad[0] != 0 || pad[1] != 1)
            return false;

        // Scans from index 2 for the zero separator. Example with keyLength 256: the tail must be
        // 34 bytes, so the separator sits at index 221 and indices 2 to 220 must all be FF.
        for (int i = pad.Length, ii = 2; ii < i - 1; ii++)
        {
          // Any byte that is neither FF nor the separator breaks the scan, and the method then
          // falls through to false.
          byte b = pad[ii];
          if (b == 0)
          {
            // ii now points at the first byte after the separator.
            ii++;
            // Check for the algorithm specified
            if (i - ii == DigestInfoPrefix.Length + 16)
            {
              // The byte at offset 13 after the separator must be 5; it is then zeroed, so the
              // prefix comparison sees zero at that position.
              if (pad[ii + 13] != 5)
                return false;

              pad[ii + 13] = 0;

              // Check to be sure asn.1 algorithm is correct
              if (!CompareBytes(pad, ii, DigestInfoPrefix, 0, DigestInfoPrefix.Length))
                  return false;

              // Only the first 16 bytes of hash are compared, so hash must be at least 16 bytes
              // long.
              return CompareBytes(pad, ii + DigestInfoPrefix.Length, hash, 0, 16);
            }
            // A separator followed by a tail of any other length fails.
            return false;
          }

          // If not then break
          if (b != 0xff)
            break;
        }


        // Always fail
        return false;
      }

            public bool VerifyWithKeyBytes(byte[] sig, byte[] key)
      {
        // The bytes passed as sig are hashed, and key is what gets checked as the PKCS#1 signature
        // over that hash.
        byte[] ourKey = ResourceCrypto.ComputeHash(sig);
        return VerifyPkcs1Signature(ourKey, key);
      }

      // Public Key
            public override byte[] EncryptValue(byte[] rgb)
      {
        return PublicOperation(rgb);
      }

      // Private Key
            public override byte[] DecryptValue(byte[] rgb)
      {
        return PrivateOperation(rgb);
      }

            public override string KeyExchangeAlgorithm
      {
        get
        {
          return ResourceCrypto.GetString(11334);
        }
      }

            public override string SignatureAlgorithm
      {
        get
        {
          return ResourceCrypto.GetString(11368);
        }
      }

            public override int KeySize
      {
        get
        {
          return keyLength * 8;
        }
        set
        {
          // The key size is fixed by the constructor; any attempt to change it throws.
          throw new ArgumentException();
        }
      }

            protected override void Dispose(bool disposing)
      {
        // Drops all component references so later operations fail the null checks.
        modulus = exponent = p = q = dp = dq = inverseQ = d = null;
      }

            /// <summary>
            /// Plain byte-by-byte comparison that stops at the first difference; both ranges must
            /// lie inside their arrays.
            /// </summary>
            private bool CompareBytes(byte[] a, int aOffset, byte[] b, int bOffset, int count)
      {
        int ii = 0;
        while (ii < count)
        {
          if (a[ii + aOffset] != b[ii + bOffset])
            return false;
            
          ii++;
        }
        
        return true;
      }

            /// <summary>
            /// Left-pads with zeros to keySize bytes, keeping big-endian value order; an array
            /// already at least that long is returned as is, not copied.
            /// </summary>
            internal byte[] PadToLength(byte[] a, int keySize)
      {
        int length = a.Length;
        if (length >= keySize)
            return a;

        byte[] result = new byte[keySize];
        // Example: a 255-byte result with keySize 256 gives offset 1, so one zero byte goes in
        // front.
        int offset = keySize - length;

        int ii = 0;
        while (ii < offset)
        {
          result[ii] = 0;
          ii++;
        }

        Array.Copy(a, 0, result, offset, length);

        return result;
      }

            /// <summary>
            /// Returns false without reading when the names differ, so the caller can try the next
            /// component name.
            /// </summary>
            private bool TryReadElement(XmlReader reader, string name, string checkName, ref TokenReader outRef)
      {
        if (string.Compare(name, checkName, true) != 0)
          return false;

        // The element text must be valid Base64 or FormatException escapes from FromXmlString.
        TokenReader a = new TokenReader(Convert.FromBase64String(reader.ReadString()));
        outRef = a;

        return true;
      }
    }

    internal partial class TokenReader
    {
      uint length;            // length of data actually used
      uint[] data;

      /// <summary>
      /// Allocates bitLength zeroed words and marks all of them as used; the sign argument plays no
      /// part. The product in operator * relies on this to hold a.length + b.length words.
      /// </summary>
      public TokenReader(ComparisonResult sign, uint bitLength)
      {
        length = 1;
        data = new uint [bitLength];
        length = bitLength;
      }

      public TokenReader(TokenReader copyFrom)
      {
        length = 1;
        // The clone gives the copy its own word array, so changing one value never affects the
        // other.
        data = (uint [])copyFrom.data.Clone();
        length = copyFrom.length;
      }

      /// <summary>
      /// Copies into a larger buffer of size words; size must be at least copyFrom.length or the
      /// copy loop overruns.
      /// </summary>
      public TokenReader(TokenReader copyFrom, uint size)
      {
        length = 1;
        data = new uint [size];
        for (uint i = 0; i < copyFrom.length; i++)
        {
          data[i] = copyFrom.data[i];
        }
      	length = copyFrom.length;
      }

            public TokenReader(byte[] inData)
      {
        length = 1;
        // Word count is the byte count divided by 4, rounded up when there are 1 to 3 leftover
        // bytes.
        length = (uint)inData.Length >> 2;
        int extra = inData.Length & 0x3;

        if (extra != 0)
          length++;

        data = new uint [length];

        // Reads big-endian input from the end so the least significant word lands at index 0.
        // Example {1,2,3,4,5}: data[0] becomes 0x02030405 and the leftover byte makes data[1]
        // equal 1.
        int pos = inData.Length - 1;
        int rpos = 0;
        while (pos >= 3)
        {
          data[rpos] = ((uint) inData[pos-3] << 24)
            | ((uint) inData[pos-2] << 16)
            | ((uint) inData[pos-1] << 8)
            | ((uint) inData[pos]);

          pos -= 4;
          rpos++;
        }

        // The leftover leading bytes form the most significant, partial word.
        switch (extra)
        {
          case 1: 
            data[length - 1] = (uint) inData[0];
            break;
          case 2: 
            data[length - 1] = ((uint) inData[0] << 8) | ((uint) inData[1]);
            break;
          case 3:
            data[length - 1] = ((uint) inData[0] << 16)
              | ((uint) inData[1] << 8)
              | ((uint) inData[2]);
            break;
        }

        Normalize();
      }

      public TokenReader(uint ui)
      {
        length = 1;
        data = new uint[] { ui };
      }

      public TokenReader(ulong ul)
      {
        length = 1;
        // Low 32 bits go first, then the high 32 bits, keeping the little-endian word order.
        data = new uint[] { (uint) ul, (uint) (ul >> 32)};
        length = 2;

        Normalize ();
      }

      public static implicit operator TokenReader(uint ui)
      {
        return new TokenReader(ui);
      }

      public static implicit operator TokenReader(int i) 
      {
        // Negative ints have no unsigned value and are rejected.
        if (i < 0)
          throw new ArgumentOutOfRangeException(ResourceCrypto.GetString(11456));

        return new TokenReader((uint)i);
      }

      public static implicit operator TokenReader(ulong ul)
      {
        return new TokenReader(ul);
      }

      public static TokenReader operator +(TokenReader a, TokenReader b)
      {
        // Copies are returned for a zero operand so the result never aliases an input.
        if (a == 0)
          return new TokenReader(b);
        
        if (b == 0)
          return new TokenReader(a);
        
        return BigNumberArithmetic.Add ( a, b ) ;
      }
      
      public static TokenReader operator -(TokenReader a, TokenReader b)
      {
        if (b == 0)
          return new TokenReader(a);

        // Results are unsigned: a zero minus a non-zero value, or any smaller minus larger, throws
        // ArithmeticException instead of going negative.
        if (a == 0)
          throw new ArithmeticException();
          
        switch (BigNumberArithmetic.Compare ( a, b ) )
        {
          case ComparisonResult.Equal:
            return 0;
          	
          case ComparisonResult.GreaterThan:
            return BigNumberArithmetic.Subtract ( a, b ) ;
          
          case ComparisonResult.LessThan:
            throw new ArithmeticException();
        }

        throw new Exception();
      }

      public static int operator  % (TokenReader a, int b)
      {
        // For a negative divisor the remainder by its magnitude is returned negated.
        if (b > 0)
          return (int)BigNumberArithmetic.DwordMod( a, (uint)b);
        else
          return -(int)BigNumberArithmetic.DwordMod(a, (uint)(-b));
      }

      public static uint operator  % (TokenReader a, uint b)
      {
        return BigNumberArithmetic.DwordMod( a, b);
      }
      
      /// <summary>
      /// DivRem returns quotient at index 0 and remainder at index 1.
      /// </summary>
      public static TokenReader operator % (TokenReader a, TokenReader b)
      {
        return BigNumberArithmetic.DivRem(a, b)[1];
      }

      /// <summary>
      /// Only positive int divisors are accepted; zero and negatives throw.
      /// </summary>
      public static TokenReader operator /(TokenReader a, int b)
      {
        if ( b > 0)
          return BigNumberArithmetic.DwordDivide (a, (uint)b);
        
        throw new ArithmeticException();
      }

      public static TokenReader operator /(TokenReader a, TokenReader b)
      {
        return BigNumberArithmetic.DivRem(a, b)[0];
      }

      public static TokenReader operator *(TokenReader a, TokenReader b)
      {
        // is it a zero?
        if (a == 0 || b == 0)
          return 0;

        // Are the arrays large enough?
        if (a.data.Length < a.length)
          throw new IndexOutOfRangeException(ResourceCrypto.GetString(11470));

        if (b.data.Length < b.length)
          throw new IndexOutOfRangeException(ResourceCrypto.GetString(11506));

        // The product of an n-word and an m-word number needs at most n + m words.
        TokenReader aout = new TokenReader (ComparisonResult.GreaterThan, a.length + b.length);

        // put it in
        BigNumberArithmetic.Multiply(a.data, 0, a.length, b.data, 0, b.length, aout.data, 0);

        aout.Normalize();

        return aout;
      }

      public static TokenReader operator *(TokenReader a, int b)
      {
        // Negative multipliers throw because the type is unsigned; 0 and 1 take shortcuts without
        // calling the arithmetic helper.
        if ( b < 0 )
          throw new ArithmeticException();

        if (b == 0)
          return 0;
        
        if ( b == 1)
          return new TokenReader (a);
        
        return BigNumberArithmetic.MultiplyByDword (a, (uint)b);
      }

      public static TokenReader operator <<(TokenReader a, int b)
      {
        return BigNumberArithmetic.LeftShift (a, b);
      }
      
      public static TokenReader operator >>(TokenReader a, int b)
      {
        return BigNumberArithmetic.RightShift (a, b);
      }

            public int BitLength()
      {
        Normalize();

        // After Normalize the top used word is the most significant one.
        uint msd = data[length - 1];
        uint uintMask = HighBitMask;

        uint count = 32;
        
        // Counts down from 32 until the highest set bit of the top word is found. Example: top
        // word 1 with two words used gives 1 + 32 = 33.
        while (count > 0 && (msd & uintMask) == 0)
        {
          count--;
          uintMask >>= 1;
        }

        count += (length - 1) << 5;
        
        return (int)count;
      }

            public bool TestBit(int n) 
      {
        if (n < 0) throw new IndexOutOfRangeException(ResourceCrypto.GetString(11542));
          
        // Word index is n / 32 and the bit within it is n % 32; e.g. n = 37 tests bit 5 of word 1.
        // n beyond the used words throws from the array access.
        uint mask = (uint)(n >> 5);
        byte bit = (byte)(n & 0x1F);
        uint val = (uint)(1 << bit);

        // OR-ing the bit in leaves the word unchanged exactly when the bit is already set.
        return (data[mask] | val) == data[mask];
      }
      
      // Big endian octet string
      public byte[] ToByteArray()
      {
        return ToByteArrayCore();
      }

      public byte[] ToByteArrayCore()
      {
        // Zero is encoded as one zero byte, not an empty array.
        if (this == 0) 
          return new byte[1];

        int numBits = BitLength();
        // Bytes needed, rounded up; 33 bits gives 5 bytes.
        int numBytes = numBits >> 3;

        if ((numBits & 0x7) != 0)
          numBytes++;

        byte[] bytes = new byte[numBytes];

        // The top word may contribute fewer than 4 bytes; with 5 bytes it writes 1 byte, then each
        // lower word writes 4.
        int numBits8 = numBytes & 0x3;
        if (numBits8 == 0)
          numBits8 = 4;

        int pos = 0;
        for (int i = (int)length - 1; i >= 0; i--)
        {
          uint val = data[i];

          for (int j = numBits8 - 1; j >= 0; j--)
          {
            // Each word is written from its last byte backwards, giving big-endian order overall.
            bytes[pos + j] = (byte) (val & 0xFF);
            val >>= 8;
          }
          pos += numBits8;
          numBits8 = 4;
        }
        return bytes;
      }

      // Operator Implementations
      public static bool operator ==(TokenReader a, uint ui)
      {
        // Normalize can change a's length in place, so even a comparison can change the internal
        // state of its operand.
        if (a.length != 1)
          a.Normalize();
          
        return (a.length == 1) && (a.data[0] == ui);
      }

      public static bool operator !=(TokenReader a, uint ui)
      {
        if (a.length != 1)
          a.Normalize();
          
        return (a.length != 1) || (a.data[0] != ui);
      }

      public static bool operator ==(TokenReader a, TokenReader b)
      {
        // The same reference or both null counts as equal; exactly one null is unequal; otherwise
        // the values are compared.
        if (ReferenceEquals (a, b))
          return true;
        
        if (a is null || b is null)
          return false;

        return BigNumberArithmetic.Compare ( a, b ) == ComparisonResult.Equal ;
      }

      public static bool operator !=(TokenReader a, TokenReader b)
      {
        if (ReferenceEquals(a, b))
          return false;

        if (a is null || b is null)
          return true;
        
        return BigNumberArithmetic.Compare ( a, b ) != ComparisonResult.Equal ;
      }

      public static bool operator  >(TokenReader a, TokenReader b)
      {
        return BigNumberArithmetic.Compare ( a, b ) > 0;
      }
    }
  }
}
