/*
 * Uses reflection to check that LazyClass carries exactly one LazyAttribute, and that each method
 * marked AlternativeImplementation mirrors the method it names. Each pair test looks up a standard
 * method and its alternative, then passes both to CheckAlternativeImplementation. That helper
 * checks the attribute and return type, then calls CheckParameters to compare parameter types
 * position by position.
 */
using System;
using System.Reflection;
namespace Lazy.Test
{
	using NUnit.Framework;
	
	[TestFixture]
	public class LazyAttributesTest
	{
		[Test]
		public void TestLazy()
		{
			Type type = typeof(LazyClass);
			
			// Passing false for inherit counts only attributes declared on LazyClass itself.
			object[] attributes = type.GetCustomAttributes(typeof(LazyAttribute), false);
			Assertion.AssertEquals(1, attributes.Length);
			Assertion.AssertEquals(typeof(LazyAttribute), attributes[0].GetType());
		}
		
		[Test]
		public void TestAlternativeWithoutParams()
		{
			Type type = typeof(LazyClass);
			// Looking up by name alone works only while the name is not overloaded; an overloaded
			// name makes GetMethod throw an ambiguity error.
			MethodInfo method1 = type.GetMethod("Method");
			MethodInfo method2 = type.GetMethod("MethodAlternative");
			
			CheckAlternativeImplementation(method1, method2);
		}
		
		[Test]
		public void TestAlternativeWithReturn()
		{
			Type type = typeof(LazyClass);
			MethodInfo method1 = type.GetMethod("Method2");
			MethodInfo method2 = type.GetMethod("Method2Alternative");
			
			CheckAlternativeImplementation(method1, method2);
		}
		
		[Test]
		public void TestAlternativeWithParams()
		{
			Type type = typeof(LazyClass);
			MethodInfo method1 = type.GetMethod("Method3");
			MethodInfo method2 = type.GetMethod("Method3Alternative");
			
			CheckAlternativeImplementation(method1, method2);
		}
		
		[Test]
		public void TestAlternativeWithOverload()
		{
			Type type = typeof(LazyClass);
			
			MethodInfo method2 = type.GetMethod("Method4Alternative");
			ParameterInfo [] parameters = method2.GetParameters();
			Type [] parameterTypes = new Type[parameters.Length];
			for (int i = 0; i < parameterTypes.Length; i++)
				parameterTypes[i] = parameters[i].ParameterType;
			
			// Method4 is overloaded, so the overload is picked by the alternative's parameter
			// types; for example (int, int, int) selects the three-parameter Method4, not the
			// two-parameter one.
			MethodInfo method1 = type.GetMethod("Method4", parameterTypes);
			
			CheckAlternativeImplementation(method1, method2);
		}
		
		private void CheckAlternativeImplementation(MethodInfo standard, MethodInfo alternative)
		{
			object[] attributes = alternative.GetCustomAttributes(typeof(AlternativeImplementationAttribute), false);
			Assertion.AssertEquals(1, attributes.Length);
			Assertion.AssertEquals(typeof(AlternativeImplementationAttribute), attributes[0].GetType());
			
			AlternativeImplementationAttribute alternativeAttribute = (AlternativeImplementationAttribute)attributes[0];
			
			// The attribute's string must equal the standard method's name exactly.
			Assertion.AssertEquals(standard.Name, alternativeAttribute.Method);
			Assertion.AssertEquals(standard.ReturnType, alternative.ReturnType);
			
			CheckParameters(standard, alternative);
		}
		
		private void CheckParameters(MethodInfo method1, MethodInfo method2)
		{
			ParameterInfo [] parameters1 = method1.GetParameters();
			ParameterInfo [] parameters2 = method2.GetParameters();
			
			Console.Out.WriteLine(method1.Name + " <-> " + method2.Name);
			
			// Only counts and types are compared, so parameters with different names still match.
			Assertion.AssertEquals(parameters2.Length, parameters1.Length);
			for (int i = 0; i < parameters2.Length; i++)
			{
				Assertion.AssertEquals(parameters2[i].ParameterType, parameters1[i].ParameterType);
				Console.Out.WriteLine("· " + parameters2[i].ParameterType);
			}
		}
		
	}
}
