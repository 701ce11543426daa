/*
 * Tests the triangle built by LazyFactory, checking that Area() gives the expected value from
 * whichever fields each test sets: a stored area, a side with its height, one side with angles,
 * two sides with the angle between them, or three sides. A fresh instance is created before every
 * test, so each test starts with all fields at zero.
 */
namespace Lazy.Example
{
	using System;
	using NUnit.Framework;
	using Lazy;

	[TestFixture]
	public class TriangleTest
	{
		/// <summary>
		/// Tolerance for every double comparison.
		/// </summary>
		const double ERROR=1.0e-12;
		private Triangle triangle;

		[SetUp]
		public void Init()
		{
			// Recreated per test so that sides, heights or angles set by one test cannot feed
			// another test's formula.
			triangle=(Triangle)LazyFactory.Create(typeof(Triangle));
		}

		/// <summary>
		/// Calc area from AREA
		/// </summary>
		[Test]
		public void TestArea()
		{
			// Only the stored area is set; the test expects it back unchanged.
			this.triangle.area=10;
			Assertion.AssertEquals("sideA*heightA/2",10,triangle.Area(), ERROR);
		}

		/// <summary>
		/// Triangle ABC with sideA=3 heightA=4 S=3*4/2=6
		///		A
		///     /|
		///    / |
		///   /  |heightA(=4)
		///  /   |
		/// B--r-C
		///  sideA(=3)
		/// </summary>
		[Test]
		public void TestHeightA()
		{
			this.triangle.sideA=3;
			this.triangle.heightA=4;
			Assertion.AssertEquals("sideA*heightA/2",6,triangle.Area(), ERROR);
		}

		[Test]
		public void TestHeightB()
		{
			this.triangle.sideB=3;
			this.triangle.heightB=4;
			Assertion.AssertEquals("sideB*heightB/2",6,triangle.Area(), ERROR);
		}

		[Test]
		public void TestHeightC()
		{
			this.triangle.sideC=3;
			this.triangle.heightC=4;
			Assertion.AssertEquals("sideC*heightC/2",6,triangle.Area(), ERROR);
		}

		[Test]
		public void Test1SideA()
		{
			this.triangle.sideA=6;
			this.triangle.AngleB=Math.PI/3;
			this.triangle.AngleC=Math.PI/3;
            // AngleB alone derives nothing, since the other angles are zero; setting AngleC then
            // sees angleB > 0 and fills angleA = PI - PI/3 - PI/3 = PI/3.
            Assertion.AssertEquals(Math.PI/3,triangle.AngleA, ERROR);
            // S=9*Sqrt(3)=Sqrt(243)
            Assertion.AssertEquals(Math.Sqrt(243.0),triangle.Area(), ERROR);
		}

		[Test]
		public void Test1SideB()
		{
			this.triangle.sideB=6;
			this.triangle.AngleA=Math.PI/3;
			this.triangle.AngleC=Math.PI/3;
			Assertion.AssertEquals(Math.PI/3,triangle.AngleB, ERROR);
			// S=9*Sqrt(3)=Sqrt(243)
			Assertion.AssertEquals(Math.Sqrt(243.0),triangle.Area(), ERROR);
		}

		[Test]
		public void Test1SideC()
		{
			this.triangle.sideC=6;
			this.triangle.AngleA=Math.PI/3;
			// Here AngleB's setter finds angleA > 0 and derives angleC.
			this.triangle.AngleB=Math.PI/3;
			Assertion.AssertEquals(Math.PI/3,triangle.AngleC, ERROR);
			// S=9*Sqrt(3)=Sqrt(243)
			Assertion.AssertEquals(Math.Sqrt(243.0),triangle.Area(), ERROR);
		}

		[Test]
		public void Test1Side3Angles()
		{
			this.triangle.sideA=6;
			this.triangle.AngleA=Math.PI/3;
			this.triangle.AngleB=Math.PI/3;
			// Setting AngleC last recomputes angleA from angleB and angleC, giving PI/3 again.
			this.triangle.AngleC=Math.PI/3;
			// S=9*Sqrt(3)=Sqrt(243)
			Assertion.AssertEquals(Math.Sqrt(243.0),triangle.Area(), ERROR);
		}

		[Test]
		public void Test1Side2AnglesX()
		{
			this.triangle.sideA=6;
			this.triangle.AngleA=Math.PI/3;
			this.triangle.AngleB=Math.PI/3;
			Assertion.AssertEquals(Math.PI/3,triangle.AngleC, ERROR);
			// S=9*Sqrt(3)=Sqrt(243)
			Assertion.AssertEquals(Math.Sqrt(243.0),triangle.Area(), ERROR);
		}

		[Test]
		public void Test2SidesA()
		{
			// sin(PI/2) = 1, so the area is 4*3/2 = 6.
			this.triangle.AngleA=Math.PI/2;
			this.triangle.sideB=4;
			this.triangle.sideC=3;
			Assertion.AssertEquals("2 sides A", 6 ,triangle.Area(), ERROR);
		}

		[Test]
		public void Test2SidesB()
		{
			this.triangle.AngleB=Math.PI/2;
			this.triangle.sideA=4;
			this.triangle.sideC=3;
			Assertion.AssertEquals("2 sides B", 6,triangle.Area(), ERROR);
		}

		[Test]
		public void Test2SidesC()
		{
			this.triangle.AngleC=Math.PI/2;
			this.triangle.sideA=4;
			this.triangle.sideB=3;
			Assertion.AssertEquals("2 sides C",6,triangle.Area(), ERROR);
		}

		[Test]
		public void Test3SidesRectangle()
		{
			this.triangle.sideA=3;
			this.triangle.sideB=4;
			this.triangle.sideC=5;
			// Heron: k = 6, sqrt(6*3*2*1) = 6.
			Assertion.AssertEquals(6,triangle.Area(), ERROR);
		}

		[Test]
		public void Test3SidesEquilateral()
		{
			this.triangle.sideA=6;
			this.triangle.sideB=6;
			this.triangle.sideC=6;
			// k = 9, sqrt(9*3*3*3) = sqrt(243).
			Assertion.AssertEquals(Math.Sqrt(243),triangle.Area(), ERROR);
		}
	}
}
