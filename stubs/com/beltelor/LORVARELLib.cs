// Stand-in for the maker's shared library, from its callers only: the functional helpers and
// the array extension the game calls.
using System;
using System.Linq;

namespace com.beltelor.LORVARELLib.Functional
{
    public class Option<T>
    {
        public readonly T value;
        public Option(T value) { this.value = value; }
    }

    public static class F
    {
        public static T[] arrayFill<T>(int size, Func<int, T> fill) { return Enumerable.Range(0, size).Select(fill).ToArray(); }
        public static Option<T> some<T>(T value) { return new Option<T>(value); }
    }
}

namespace com.beltelor.LORVARELLib.Extensions
{
    public static class ArrayExtensions
    {
        public static U[] map<T, U>(this T[] array, Func<T, U> f) { return array.Select(f).ToArray(); }
    }
}
