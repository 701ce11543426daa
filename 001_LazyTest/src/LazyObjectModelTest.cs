using System;
namespace Lazy.Test
{
	using NUnit.Framework;
	
	[TestFixture]
	public class LazyObjectModelTest
	{
		[Test]
		public void TestLazyClass()
		{
			LazyObjectModel lazyModel = new LazyObjectModel(typeof(LazyClass));

			Assertion.AssertEquals(typeof(LazyClass), lazyModel.Type);
			Assertion.AssertEquals(true, lazyModel.IsLazy());
			
			// The four fields cover private, protected, internal and public access, so all are
			// counted.
			Assertion.AssertEquals(4, lazyModel.FieldCount);
			Assertion.AssertEquals(10, lazyModel.MethodCount);
		}	
	}
}
