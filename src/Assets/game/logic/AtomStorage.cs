/*
 * Extension methods that each wrap one IStorage key as an Atom, built from a getter that reads the
 * key and a setter that writes it back. Bools are kept as ints 1 and 0. String arrays, nullable
 * uints, dates and date arrays are kept as strings, and arrays are joined with '|'. The array,
 * date and nullable getters check HasKey first and return the given default for an absent key
 * without parsing anything.
 */
using System;
using System.Text;
using Assets.utils;
using DraneTro.Async;
using DraneTro.Storage;

namespace Assets.game.logic {
  public static class AtomStorage {

    /// <summary>
    /// Array elements must not contain this separator, or they split into several entries when read
    /// back.
    /// </summary>
    static string SEPARATOR = "|";
    static string[] SEPARATOR_AS_ARRAY = new [] { SEPARATOR };
    /// <summary>
    /// The only buffer Stringify(DateTime[]) uses; that method clears it at the start of each call.
    /// </summary>
    static readonly StringBuilder m_sb = new StringBuilder();

    public static Atom<float> FloatValue(this IStorage storage, string key, float defaultValue = 0) {
      return Atom.Func(() => storage.GetFloat(key, defaultValue), (next) => {
        storage.SetFloat(key, next);
      });
    }

    public static Atom<bool> BoolValue(this IStorage storage, string key, bool defaultValue = false) {
      // Only a stored 1 reads as true; any other stored int reads as false. The default is turned
      // into 1 or 0 so that a missing key still yields defaultValue.
      return Atom.Func(() => storage.GetInt(key, defaultValue ? 1 : 0) == 1, (next) => {
        storage.SetInt(key, next ? 1 : 0);
      });
    }

    public static Atom<int> IntValue(this IStorage storage, string key, int defaultValue = 0) {
      return Atom.Func(() => storage.GetInt(key, defaultValue), (next) => {
        storage.SetInt(key, next);
      });
    }

    public static Atom<string> StringValue(this IStorage storage, string key, string defaultValue = "") {
      return Atom.Func(() => storage.GetString(key, defaultValue), (next) => {
        storage.SetString(key, next);
      });
    }

    public static Atom<string[]> StringArrayValue(this IStorage storage, string key, string[] defaultValue = null) {
      // Empty entries are dropped on read, so ["a", "", "b"] comes back as ["a", "b"]. An empty
      // array is stored as "" and reads back as an empty array, not as the default.
      return Atom.Func(() => storage.HasKey(key) ? ParseStringArray(storage.GetString(key, string.Empty)) : defaultValue, (next) => {
        storage.SetString(key, Stringify(next));
      });
    }

    public static Atom<uint?> NullableUIntValue(this IStorage storage, string key, uint? defaultValue = null) {
      // null is stored as an empty string and reads back as null; a non-numeric string throws on read.
      return Atom.Func(() => storage.HasKey(key) ? ParseNullableUInt(storage.GetString(key, string.Empty)) : defaultValue, (next) => {
        storage.SetString(key, next.ToString());
      });
    }

    public static Atom<DateTime> DateTimeValue(this IStorage storage, string key, DateTime defaultValue = default(DateTime)) {
      return Atom.Func(() => storage.HasKey(key) ? DateTimeUtils.Parse(storage.GetString(key, string.Empty)) : defaultValue, (next) => {
        storage.SetString(key, DateTimeUtils.Stringify(next));
      });
    }

    public static Atom<DateTime[]> DateTimeArraysValue(this IStorage storage, string key, DateTime[] defaultValue = null) {
      return Atom.Func(() => storage.HasKey(key) ? ParseDateTimeArray(storage.GetString(key, string.Empty)) : defaultValue, (next) => {
        storage.SetString(key, Stringify(next));
      });
    }

    static uint? ParseNullableUInt(string str) {
      // Only an empty string maps to null; negative or out-of-range numbers also make uint.Parse
      // throw.
      return str.Length == 0 ? (uint?) null : uint.Parse(str);
    }

    static string[] ParseStringArray(string str) {
      // The null-conditional returns null for a null string instead of throwing.
      return str?.Split(SEPARATOR_AS_ARRAY, StringSplitOptions.RemoveEmptyEntries);
    }

    static string Stringify(string[] arr) {
      // Joins with the separator: ["a", "b"] becomes "a|b", and null passes through as null.
      return arr == null ? null : string.Join(SEPARATOR, arr);
    }

    public static DateTime[] ParseDateTimeArray(string str) {
      if (str == null) {
        return null;
      }
      // Empty segments are skipped, so "x||y" yields two dates.
      var arr = str.Split(SEPARATOR_AS_ARRAY, StringSplitOptions.RemoveEmptyEntries);
      var result = new DateTime[arr.Length];
      for (var i = 0; i < result.Length; ++i) {
        result[i] = DateTimeUtils.Parse(arr[i]);
      }
      return result;
    }

    public static string Stringify(DateTime[] arr) {
      if (arr == null) {
        return null;
      }
      // Clears text left in the shared buffer by the previous call.
      m_sb.Length = 0;
      for (var i = 0; i < arr.Length; ++i) {
        m_sb.Append(DateTimeUtils.Stringify(arr[i])).Append(SEPARATOR);
      }
      // Removes the trailing separator that the loop adds after the last date. The guard keeps an
      // empty array from shortening an empty buffer, which would throw, so [] gives "" and two
      // dates give "d1|d2".
      if (m_sb.Length > 0) {
        --m_sb.Length;
      }
      return m_sb.ToString();
    }
  }
}
