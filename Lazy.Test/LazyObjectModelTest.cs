/*
 * NUnit tests for a lazy object model built by reflection from a type, either directly or through
 * LazyFactory. They check field and method counts and a method's check on an instance's fields.
 * They also check which alternative method is picked for the fields set on an instance, the
 * def-use sets recorded per field, and instance creation. The nested types Checked and SurveyedLot
 * serve as test subjects.
 */
using System;
using System.Reflection;
using Lazy.Example;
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

		[Test]
		public void TestCheckObject()
		{
			LazyMethodModel method = new LazyObjectModel(typeof(Checked)).GetMethod("Ready");

			// Each false case breaks exactly one of the three conditions Ready reads (null item,
			// zero amount, false ready), so every condition is shown to count on its own.
			Assertion.AssertEquals(true, method.CheckObject(new Checked(new object(), 1, true)));
			Assertion.AssertEquals(false, method.CheckObject(new Checked(null, 1, true)));
			Assertion.AssertEquals(false, method.CheckObject(new Checked(new object(), 0, true)));
			Assertion.AssertEquals(false, method.CheckObject(new Checked(new object(), 1, false)));
		}

		[Test]
		public void TestLazyMethodIndex()
		{
			LazyObjectModel model = LazyFactory.GetObjectModel(typeof(Triangle));
			Triangle triangle = new Triangle();

			Assertion.AssertEquals(0, model.LazyMethodIndex(triangle, 0));
			// AreaFromHeightA fits too, but AreaFrom3Sides reads more fields.
			triangle.sideA = 3;
			triangle.heightA = 4;
			triangle.sideB = 4;
			triangle.sideC = 5;
			Assertion.AssertEquals("AreaFrom3Sides", model.LazyMethod(triangle, 0).Method.Name);
			// AreaFrom2SidesA now fits with as many fields, and comes first.
			triangle.AngleA = Math.PI / 2;
			Assertion.AssertEquals("AreaFrom2SidesA", model.LazyMethod(triangle, 0).Method.Name);
		}

		[Test]
		public void TestDefUseClosure()
		{
			LazyObjectModel model = LazyFactory.GetObjectModel(typeof(LotImplementation));
			FieldInfo area = typeof(LotImplementation).GetField("area", BindingFlags.NonPublic | BindingFlags.Instance);

			// GetTrees reads area only through GetArea.
			Assertion.AssertEquals(true, model.GetMethod("GetTrees").IsUsed(area));
		}

		[Test]
		public void TestFieldDefUse()
		{
			LazyObjectModel model = LazyFactory.GetObjectModel(typeof(Triangle));
			// GetField returns null for an unknown name, so a misspelled name surfaces as a
			// NullReferenceException on the next line rather than as an assertion failure.
			LazyFieldModel area = GetField(model, "area");
			LazyFieldModel sideA = GetField(model, "sideA");
			LazyFieldModel angleC = GetField(model, "angleC");

			Assertion.AssertEquals(true, area.Used.Contains("Area"));
			Assertion.AssertEquals(true, sideA.Used.Contains("AreaFromHeightA"));
			Assertion.AssertEquals(true, sideA.Used.Contains("AreaFromSideA"));
			Assertion.AssertEquals(false, sideA.Used.Contains("AreaFromHeightB"));
			// Defined entries for setters carry the parameter type after a colon, while Used
			// entries are bare method names. All three angle setters are expected to write angleC.
			Assertion.AssertEquals(true, angleC.Defined.Contains("set_AngleA:System.Double"));
			Assertion.AssertEquals(true, angleC.Defined.Contains("set_AngleB:System.Double"));
			Assertion.AssertEquals(true, angleC.Defined.Contains("set_AngleC:System.Double"));
		}

		private static LazyFieldModel GetField(LazyObjectModel model, string name)
		{
			// A linear scan over the model's fields by name that returns the first match.
			for (int i = 0; i < model.FieldCount; i++)
				if (model.GetField(i).Field.Name == name)
					return model.GetField(i);

			return null;
		}

		[Test]
		public void TestCreateUnimplemented()
		{
			// An interface has no implementation to build, so Create is expected to return null.
			Assertion.AssertEquals(null, LazyFactory.Create(typeof(Unimplemented)));
		}

		[Test]
		public void TestAlternativeForInheritedMethod()
		{
			LazyObjectModel model = LazyFactory.GetObjectModel(typeof(SurveyedLot));
			SurveyedLot lot = new SurveyedLot();

			// GetArea is inherited, so the group has no method at index 0.
			lot.surveyed = 52;
			Assertion.AssertEquals(1, model.LazyMethodIndex(lot, 0));
			// InvokeMethod runs the alternative chosen at index 1, so the result is the surveyed
			// value, 52, as a float.
			Assertion.AssertEquals(52f, model.InvokeMethod(lot, 0, new object[] { }));
			// Requiring an index greater than 0 also rules out the name appearing at the very
			// start of the text.
			Assertion.AssertEquals(true, model.ToString().IndexOf("GetAreaFromSurvey") > 0);
			Assertion.AssertEquals(true, LazyFactory.Create(typeof(SurveyedLot)) is SurveyedLot);
		}

		interface Unimplemented
		{
		}

		public class SurveyedLot : LotImplementation
		{
			public float surveyed;

			/// <summary>
			/// Marks this method as another way to compute GetArea, which is declared in the base
			/// class.
			/// </summary>
			[AlternativeImplementation("GetArea")]
			public float GetAreaFromSurvey()
			{
				return surveyed;
			}
		}

		class Checked
		{
			private object item;
			private double amount;
			private bool ready;

			public Checked(object item, double amount, bool ready)
			{
				this.item = item;
				this.amount = amount;
				this.ready = ready;
			}

			public bool Ready()
			{
				return item != null && amount != 0 && ready;
			}
		}
	}
}
