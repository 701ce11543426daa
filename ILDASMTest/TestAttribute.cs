/*
 * Declares an attribute usable on any target that stores a required url and an optional Topic, and
 * applies it to an empty class.
 */
using System;
namespace ILDASMTest
{
    [AttributeUsage(AttributeTargets.All)]
    public class TestAttribute: Attribute
    {
        private string url;
        public string Topic = null;
        public TestAttribute(string url)
        {
            this.url = url;
        }
        public string Url
        {
            get
            {
                return url;
            }
        }
        /// <summary>
        /// The topic suffix is added only when Topic is not null, so an empty Topic still adds it.
        /// </summary>
        public override string ToString()
        {
            string text = "     Url = " + Url;
            return ((Topic == null) ? text : (text+" - Topic: " + Topic));
        }
    }
    [Test("http://csharp.tutorial.example/attributes.html", Topic = "Attributes")]
    class TestAttributeUsage
    {
    }
}
