/*
 * A class that combines a constant, a readonly string fixed by the constructor, a settable
 * caption, an integer indexer over a string array, and equality operators. Those operators compare
 * instances by their readonly string.
 */
using System;
namespace ILDASMTest
{
    public class TestClass
    {
        public const string constant = "1.0.0";
        public readonly string readonly_field;
        private string caption;
        private string[] array;
        /// <summary>
        /// Because PI is rounded, this holds a tiny nonzero value, about 1.2e-16, rather than
        /// exactly 0.
        /// </summary>
        public static readonly double static_field = Math.Sin(Math.PI);
        public TestClass(string s)
        {
            readonly_field = s;
        }
        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
            }
        }
        public string this[int x]
        {
            get
            {
                return array[x];
            }
            set
            {
                array[x] = value;
            }
        }
        /// <summary>
        /// Compares string contents, so two instances built from equal strings are equal. A null
        /// operand throws when its field is read.
        /// </summary>
        public static bool operator ==(TestClass obj1, TestClass obj2)
        {
            return obj1.readonly_field == obj2.readonly_field;
        }
        public static bool operator !=(TestClass obj1, TestClass obj2)
        {
            return obj1.readonly_field != obj2.readonly_field;
        }
    }
}
