/*
 * Declares a class marked Lazy whose methods come in pairs: each alternative names its standard
 * method in AlternativeImplementation and repeats its return and parameter types.
 */
using System;
namespace Lazy.Test {
	[Lazy]
	class LazyClass
	{
		private int privateField = 0;
		protected int protectedField = 0;
		internal int internalField = 0;
		public int publicField = 0;

	    public void Method() {}
	    

        [AlternativeImplementation("Method")]
	    public void MethodAlternative() {}

		
		public int Method2() {return 0;}
        
        [AlternativeImplementation("Method2")]
		public int Method2Alternative() {return 0;}

		
		public void Method3(int x, int y) {}
		
		[AlternativeImplementation("Method3")]
		public void Method3Alternative(int x, int y) {}
		
		
		/// <summary>
		/// Method4 is overloaded, so the test must find the matching overload by parameter types.
		/// </summary>
		public void Method4(int x, int y) {}
		
		public void Method4(int x, int y, int z) {}
		
		[AlternativeImplementation("Method4")]
		public void Method4Alternative(int x, int y, int z) {}
	}
}
