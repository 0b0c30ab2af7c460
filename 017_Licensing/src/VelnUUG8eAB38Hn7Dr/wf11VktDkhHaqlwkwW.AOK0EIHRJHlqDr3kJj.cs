/*
 * Converts a group of fields on the enclosing partial class to and from an encrypted Base64 text.
 * Encode builds a plaintext of alternating keys and values in m_ClientState through AppendKey and
 * AppendValue. It then encrypts the UTF-16 bytes in CBC mode with the caller's key and IV and
 * returns the Base64 result. Decode reverses this: Base64 decode, decrypt, read as UTF-16, split
 * on '|', and assign each recognized key's value through ParseInt, ParseULong, ParseDate or
 * ParseBool. Both directions take their key names from Vfu83sFTKXfrHLuLeg and their cipher object
 * from c2atB6wGF.
 */
using System;
using System.IO;
using VelnUUG8eAB38Hn7Dr;
using System.Security.Cryptography;
using System.Text;
using System.Net.NetworkInformation;
namespace VelnUUG8eAB38Hn7Dr
{
internal partial class wf11VktDkhHaqlwkwW : System.ComponentModel.LicenseProvider
{
  internal partial class AOK0EIHRJHlqDr3kJj
  {
    /// <summary>
    /// The try block covers only the key/value parsing, so exceptions from the Base64 decoding or
    /// decryption steps reach the caller instead of becoming false.
    /// </summary>
    internal bool Decode(string encoded, byte[] key, byte[] iv)
    {
      byte[] cipherBytes = Convert.FromBase64String(encoded);
      SymmetricAlgorithm algorithm = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.c2atB6wGF();
      // Both directions set CBC explicitly, so text from Encode decrypts here with the same key
      // and IV.
      algorithm.Mode = CipherMode.CBC;
      ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
      MemoryStream output = new MemoryStream();
      CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
      cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
      // FlushFinalBlock transforms the last block and removes padding; without it the end of the
      // plaintext would not reach the output stream.
      cryptoStream.FlushFinalBlock();
      byte[] plainBytes = output.ToArray();
      output.Close();
      cryptoStream.Close();
      // Uses UTF-16, the same Encoding.Unicode that Encode uses to produce its bytes.
      encoded = Encoding.Unicode.GetString(plainBytes, 0, plainBytes.Length);
      try
      {
        string[] parts = encoded.Split('|');
        // Even indexes are keys and odd indexes are values; with 5 parts, i runs 0 and 1, reading
        // indexes 0 to 3, and the odd fifth part is ignored. Unknown keys are skipped, and a
        // repeated key leaves its last value.
        for (int i = 0; i < parts.Length / 2; i++)
        {
          if (parts[i*2] == wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.proxyState)
            this._ContextState = ParseInt(parts[i*2 + 1]);
          else if (parts[i*2] == wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_ExporterState)
            this.definitionState = ParseInt(parts[i*2 + 1]);
          else if (parts[i*2] == wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg._ServerState)
            this.m_SetterState = ParseInt(parts[i*2 + 1]);
          else if (parts[i*2] == wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg._DispatcherState)
            this._WatcherState = ParseInt(parts[i*2 + 1]);
          else if (parts[i*2] == wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_FilterState)
            this._ParserState = ParseULong(parts[i*2 + 1]);
          else if (parts[i*2] == wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.listenerState)
            this.iteratorState = ParseDate(parts[i*2 + 1]);
          else if (parts[i*2] == wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_ConfigurationState)
            this.m_BroadcasterState = ParseDate(parts[i*2 + 1]);
          else if (parts[i*2] == wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_CandidateState)
            this._SchemaState = ParseDate(parts[i*2 + 1]);
          else if (parts[i*2] == wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg._PageState)
            this._ValueState = ParseBool(parts[i*2 + 1]);
          else if (parts[i*2] == wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_TokenState)
            this.requestState = parts[i*2 + 1];
          else if (parts[i*2] == wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.policyState)
            this.m_ParamState = parts[i*2 + 1];
          else if (parts[i*2] == wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.utilsState)
            this.tagState = parts[i*2 + 1];
        }
      }
      catch
      {
        // Fields assigned before the failing pair keep their new values; only the remaining pairs
        // are skipped.
        return false;
      }
      return true;
    }
    /// <summary>
    /// Returns true only on an exact match with one decoded string, the same one AppendValue writes
    /// for true; any other text, including empty, gives false.
    /// </summary>
    internal bool ParseBool(string text)
    {
      if (text == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4528))
        return true;
      return false;
    }
    internal int ParseInt(string text)
    {
      // A non-numeric or out-of-range text throws, and Decode turns that into false.
      return Convert.ToInt32(text);
    }
    internal ulong ParseULong(string text)
    {
      return Convert.ToUInt64(text);
    }
    /// <summary>
    /// Characters 0–3 give the year, 4–5 the month and 6–7 the day; characters 8–9 and 10–11 give
    /// the hour and minute when present. Text shorter than 8 characters throws.
    /// </summary>
    internal DateTime ParseDate(string text)
    {
      string year = text.Substring(0,4);
      string month = text.Substring(4,2);
      string day = text.Substring(6,2);
      // These defaults apply when the text has exactly 8 characters; they pass through
      // Convert.ToInt32 like the parsed parts.
      string hour = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4534);
      string minute = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4528);
      // A length from 9 to 11 enters this branch and throws from Substring.
      if (text.Length > 8)
      {
        hour = text.Substring(8,2);
        minute = text.Substring(10,2);
      }
      // A text ending with this marker is read as UTC and converted to local time. Otherwise the
      // kind is Unspecified. Seconds are always zero.
      if (text.EndsWith(dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4540)))
        return new DateTime(Convert.ToInt32(year),Convert.ToInt32(month),Convert.ToInt32(day),Convert.ToInt32(hour),Convert.ToInt32(minute),0,DateTimeKind.Utc).ToLocalTime();
      return new DateTime(Convert.ToInt32(year),Convert.ToInt32(month),Convert.ToInt32(day),Convert.ToInt32(hour),Convert.ToInt32(minute),0);
    }
    /// <summary>
    /// Writes all twelve fields in a fixed order, and Decode accepts them in any order. When this
    /// returns, m_ClientState holds the Base64 output, not the plaintext.
    /// </summary>
    internal string Encode(byte[] key, byte[] iv)
    {
      // Must be empty so that the first AppendKey call adds no leading separator.
      this.m_ClientState = "";
      this.AppendKey(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.proxyState);
      this.AppendValue(this._ContextState);
      this.AppendKey(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_ExporterState);
      this.AppendValue(this.definitionState);
      this.AppendKey(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg._ServerState);
      this.AppendValue(this.m_SetterState);
      this.AppendKey(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg._DispatcherState);
      this.AppendValue(this._WatcherState);
      this.AppendKey(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_FilterState);
      this.AppendValue(this._ParserState);
      this.AppendKey(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.listenerState);
      this.AppendValue(this.iteratorState);
      this.AppendKey(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_ConfigurationState);
      this.AppendValue(this.m_BroadcasterState);
      this.AppendKey(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_CandidateState);
      this.AppendValue(this._SchemaState);
      this.AppendKey(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg._PageState);
      this.AppendValue(this._ValueState);
      this.AppendKey(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_TokenState);
      this.AppendValue(this.requestState);
      this.AppendKey(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.policyState);
      this.AppendValue(this.m_ParamState);
      this.AppendKey(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.utilsState);
      this.AppendValue(this.tagState);
      byte[] plainBytes = Encoding.Unicode.GetBytes(this.m_ClientState);
      SymmetricAlgorithm algorithm = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.c2atB6wGF();
      algorithm.Mode = CipherMode.CBC;
      ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);
      MemoryStream output = new MemoryStream();
      CryptoStream cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write);
      cryptoStream.Write(plainBytes, 0, plainBytes.Length);
      cryptoStream.FlushFinalBlock();
      byte[] cipherBytes = output.ToArray();
      output.Close();
      cryptoStream.Close();
      // The encrypted text replaces the plaintext in m_ClientState and is also returned.
      this.m_ClientState = Convert.ToBase64String(cipherBytes);
      return this.m_ClientState;
    }
    /// <summary>
    /// A separator goes before a key only when something is already written, giving key, separator,
    /// value, separator, key, and so on.
    /// </summary>
    internal void AppendKey(string key)
    {
      if (this.m_ClientState.Length > 0)
        this.m_ClientState += dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4550);
      this.m_ClientState += key;
    }
    internal void AppendValue(object value)
    {
      // Each value always gets a separator first, which places it directly after its key.
      this.m_ClientState += dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4550);
      // The value's type is tested in this order: int, DateTime, ulong, string, bool. Null or any
      // other type falls through to the throw at the end.
      if (value is int)
      {
        this.m_ClientState += ((int)value).ToString();
        return;
      }
      else if (value is  DateTime )
      {
        // Only the year through the minute are written, so after a round trip through ParseDate
        // the seconds and smaller parts are zero.
        this.m_ClientState = this.m_ClientState + ((DateTime)value).Year.ToString(dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4556)) + ((DateTime)value).Month.ToString(dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4564)) + ((DateTime)value).Day.ToString(dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4564)) + ((DateTime)value).Hour.ToString(dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4564)) + ((DateTime)value).Minute.ToString(dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4564));
        return;
      }
      else if (value is ulong)
      {
        this.m_ClientState += ((ulong)value).ToString();
        return;
      }
      else if (value is string)
      {
        // Strings go in unchanged; Decode splits on '|', so a value containing it would shift the
        // pairing of later keys and values.
        this.m_ClientState += value.ToString();
        return;
      }
      else if (value is  bool )
      {
        // A bool is written as one of two decoded strings, and only the first of them reads back
        // as true in ParseBool.
        if ((bool)value)
        {
          this.m_ClientState += dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4528);
          return;
        }
        this.m_ClientState += dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4534);
        return;
      }
      // Encode does not catch this, so an unsupported field type reaches Encode's caller.
      throw new Exception(dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4572));
    }
  }
}
}
