using System;
using NUnit.Framework;

namespace Lazy.Example.EconomicAnalysis
{
	/// <summary>
	/// Test Demand model functions.
	/// </summary>
	[TestFixture]
	public class DemandTest
	{
		public const double PRICE_PRECISION = 0.005;
		[Test]
		public void TestKnownMarket()
		{
			// The factory is expected to bind Price and Quantity to the Alternative
			// implementations, which follow from the properties set on the demand.
			Demand demand = (Demand) LazyFactory.Create(typeof(Demand));

			// Given a particular market...
			demand.KnownMarket(10.0, 1000);
			// Setting a market size alone, with no maximum price, must still select the
			// known-market model.
			demand.PotentialMarketSize = 1000000;

			// ...the demand should be...
			Assertion.AssertEquals(1000, demand.Quantity(0.01));
			Assertion.AssertEquals(1000, demand.Quantity(9.99));
			// The boundary is inclusive: the known quantity still sells at exactly the known
			// price.
			Assertion.AssertEquals(1000, demand.Quantity(10.0));

			Assertion.AssertEquals(0, demand.Quantity(10.01));
			Assertion.AssertEquals(0, demand.Quantity(100.0));
		}
		
		[Test]
		public void TestLinearDemand()
		{
			Demand demand = (Demand) LazyFactory.Create(typeof(Demand));
			
			// Given a market with a maximum potential...
			demand.PotentialMarketSize = 1000000;
			demand.MaximumPrice = 100.0;
			
			// the demand is a straight line.
			Assertion.AssertEquals(999900, demand.Quantity(0.01));
			// 1000000 * (1 - 1/100) = 990000.
			Assertion.AssertEquals(990000, demand.Quantity(1.0));
			Assertion.AssertEquals(900000, demand.Quantity(10.0));
			Assertion.AssertEquals(500000, demand.Quantity(50.0));
			// At or above the maximum price, nothing sells.
			Assertion.AssertEquals(0, demand.Quantity(100.0));
			Assertion.AssertEquals(0, demand.Quantity(200.0));
		}
		
		[Test]
		public void TestElasticity()
		{
			Demand demand = (Demand) LazyFactory.Create(typeof(Demand));

			// Given a simple market...
			demand.KnownMarket(10.0, 1000);
			
			// And a fair characterization of it...
			demand.FixedElasticity = -1.0;
			
			// The demand is an exponential function.
			Assertion.AssertEquals(1000, demand.Quantity(10.00));
			// With an elasticity of 1, halving the price raises the quantity by half: 1000 * (1 +
			// 0.5) = 1500.
			Assertion.AssertEquals(1500, demand.Quantity(5.0));
			Assertion.AssertEquals(500, demand.Quantity(15.0));
			Assertion.AssertEquals(250, demand.Quantity(17.5));
			// Doubling the price would give exactly zero, and anything beyond it is clamped to
			// zero.
			Assertion.AssertEquals(0, demand.Quantity(20.0));
			Assertion.AssertEquals(0, demand.Quantity(30.0));
		}
		
		[Test]
		public void TestInelasticity()
		{
			Demand demand = (Demand) LazyFactory.Create(typeof(Demand));

			// Given a simple market...
			demand.KnownMarket(10.0, 1000);
			
			// And a fair characterization of it...
			demand.FixedElasticity = -5.0;
			
			// The demand is an exponential function.
			Assertion.AssertEquals(1000, demand.Quantity(10.00));
			// With an elasticity of 5, a 50% price cut gives 1000 * (1 + 2.5) = 3500.
			Assertion.AssertEquals(3500, demand.Quantity(5.0));
			Assertion.AssertEquals(1500, demand.Quantity(9.0));
			Assertion.AssertEquals(500, demand.Quantity(11.0));
			Assertion.AssertEquals(250, demand.Quantity(11.5));
			// A 20% price rise times 5 is 100%, so sales fall to zero.
			Assertion.AssertEquals(0, demand.Quantity(12.0));
			Assertion.AssertEquals(0, demand.Quantity(15.0));
		}
		
		[Test]
		public void TestFixedPrice()
		{
			Demand demand = (Demand) LazyFactory.Create(typeof(Demand));

			// Given a simple market...
			demand.KnownMarket(10.0, 1000);
			
			// Prices are well-known, because the demand hasn't been
			// characterized in any other way.
			Assertion.AssertEquals(10.0, demand.Price(10000L));
			// With only a known market, the price ignores the quantity asked for.
			Assertion.AssertEquals(10.0, demand.Price(100L));
			Assertion.AssertEquals(10.0, demand.Price(1L));
		}
		
		[Test]
		public void TestElasticPrice()
		{
			Demand demand = (Demand) LazyFactory.Create(typeof(Demand));

			// Given a simple market...
			demand.KnownMarket(10.0, 1000);
			// ...and a demand with no elasticity...
			demand.FixedElasticity = 0.0;
			
			// Prices are constant
			Assertion.AssertEquals(10.0, demand.Price(10000L));
			// An elasticity of zero here must select the known-market price, since the elasticity
			// formula would divide by zero.
			Assertion.AssertEquals(10.0, demand.Price(100L));
			Assertion.AssertEquals(10.0, demand.Price(1L));
		}
		
		[Test]
		public void TestInelasticPrice()
		{
			Demand demand = (Demand) LazyFactory.Create(typeof(Demand));

			// Given a simple market...
			demand.KnownMarket(10.0, 1000);
			
			// And a fair characterization of it...
			demand.FixedElasticity = -5.0;
			
			// The price is an exponential function.			
			Assertion.AssertEquals(-8.0, demand.Price(10000L));
			// Price is 10 * (1 - change/5). For 6000 units the change is 5, giving zero, and it
			// goes negative beyond that with no clamp.
			Assertion.AssertEquals(0.0, demand.Price(6000L));
			Assertion.AssertEquals(2.0, demand.Price(5000L), PRICE_PRECISION);
			Assertion.AssertEquals(4.0, demand.Price(4000L));
			Assertion.AssertEquals(8.0, demand.Price(2000L));
			Assertion.AssertEquals(10.0, demand.Price(1000L));
			// 900 units is a 10% fall, so the price is 10 * (1 + 0.02) = 10.2.
			Assertion.AssertEquals(10.2, demand.Price(900L));
			Assertion.AssertEquals(11.0, demand.Price(500L));
			Assertion.AssertEquals(11.8, demand.Price(100L), PRICE_PRECISION);
			Assertion.AssertEquals(11.98, demand.Price(10L));
			Assertion.AssertEquals(11.998, demand.Price(1L));
		}
		
		[Test]
		public void TestLinearPrice()
		{
			Demand demand = (Demand) LazyFactory.Create(typeof(Demand));
			
			// Given a market with a maximum potential...
			demand.PotentialMarketSize = 1000000;
			demand.MaximumPrice = 100.0;
			
			// the demand is a straight line.
			Assertion.AssertEquals(0.01, demand.Price(999900L), PRICE_PRECISION);
			Assertion.AssertEquals(1.0, demand.Price(990000L), PRICE_PRECISION);
			Assertion.AssertEquals(10.0, demand.Price(900000L), PRICE_PRECISION);
			Assertion.AssertEquals(50.0, demand.Price(500000L), PRICE_PRECISION);
			Assertion.AssertEquals(90.0, demand.Price(100000L), PRICE_PRECISION);
			// 100 - 10000 * 0.0001 = 99.
			Assertion.AssertEquals(99.0, demand.Price(10000L), PRICE_PRECISION);

			// Pricing on the line leaves a known market's price as it was.
			demand.KnownMarket(10.0, 1000);
			Assertion.AssertEquals(50.0, demand.Price(500000L), PRICE_PRECISION);
			Assertion.AssertEquals(0, demand.Quantity(20.0));
		}
		
		[Test]
		public void TestElasticityModels()
		{
			Demand demand = (Demand) LazyFactory.Create(typeof(Demand));
			
			// Given a market with a maximum potential...
			demand.PotentialMarketSize = 1000000;
			demand.MaximumPrice = 100.0;
			
			// ...a 10% rise in quantity takes the price from 50 to 45.
			Assertion.AssertEquals(1.1 / 0.9, demand.Elasticity(500000), PRICE_PRECISION);
			
			demand = (Demand) LazyFactory.Create(typeof(Demand));
			demand.KnownMarket(10.0, 1000);
			demand.FixedElasticity = -2.0;
			Assertion.AssertEquals(2.0, demand.Elasticity(500000), PRICE_PRECISION);
		}
	}
}
