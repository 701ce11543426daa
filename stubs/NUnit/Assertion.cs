// Stand-in for NUnit's old Assertion class, which no served NUnit has any more: each overload
// hands on to Assert.AreEqual.
namespace NUnit.Framework
{
	internal class Assertion
	{
		public static void AssertEquals(object expected, object actual)
		{
			Assert.AreEqual(expected, actual);
		}

		public static void AssertEquals(double expected, double actual, double delta)
		{
			Assert.AreEqual(expected, actual, delta);
		}

		public static void AssertEquals(string message, double expected, double actual, double delta)
		{
			Assert.AreEqual(expected, actual, delta, message);
		}
	}
}
