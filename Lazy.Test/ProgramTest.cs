using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Lazy.Example;
namespace Lazy.Test
{
	using NUnit.Framework;

	[TestFixture]
	public class ProgramTest
	{
		[Test]
		public void TestLazyLot()
		{
			string output = Run(typeof(LazyLotTest));
			string methods = "";

			foreach (Match match in Regex.Matches(output, @"\[Single (\w+)\(\)\]"))
				methods = methods + " " + match.Groups[1].Value;

			// The area is 0 from the third step, MBR is null from the sixth and the area is 10.5
			// at the last; ties keep the earlier method.
			Assertion.AssertEquals(" GetArea GetArea GetAreaFromMBR GetAreaFromMBR GetAreaFromMBR GetAreaFromPerimeter GetArea", methods);
			Assertion.AssertEquals(true, output.EndsWith("SUBCLASS 0" + Environment.NewLine));
		}

		[Test]
		public void TestEmitExample()
		{
			string output = Run(typeof(EmitTest.BaseClass));

			Assertion.AssertEquals(true, output.EndsWith(Environment.NewLine + "1 3 5 Reflection" + Environment.NewLine));
		}

		[Test]
		public void TestDelegate()
		{
			string output = Run(typeof(ILDASMTest.Test));

			Assertion.AssertEquals("0 1 11 ", output.Replace(Environment.NewLine, " "));
		}

		[Test]
		public void TestTreesFromPhoto()
		{
			Lot lot = (Lot)LazyFactory.Create(typeof(Lot));

			lot.Area = 52;
			Assertion.AssertEquals(10, lot.GetTrees());
			lot.Photograph = new Image();
			Assertion.AssertEquals(10, lot.GetTrees());
			// An outline with no vertices has no area, so the photo shows no trees.
			lot.Perimeter = new Polygon(new Point[0]);
			Assertion.AssertEquals(0, lot.GetTrees());
		}

		/// <summary>
		/// Runs the entry point of the program that holds type, with the console redirected and
		/// an Enter waiting on its input.
		/// </summary>
		private static string Run(Type type)
		{
			TextWriter output = Console.Out;
			TextReader input = Console.In;
			StringWriter writer = new StringWriter();

			Console.SetOut(writer);
			Console.SetIn(new StringReader(Environment.NewLine));
			try
			{
				type.Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
			}
			finally
			{
				Console.SetOut(output);
				Console.SetIn(input);
			}

			return writer.ToString();
		}
	}
}
