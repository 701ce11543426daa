using System;

namespace Lazy.Example.EconomicAnalysis
{
	/// <summary>
	/// Models the market demand for a product, in several ways.
	/// </summary>
	/// <remarks>
	/// We model the market demand for a product as a function D = f(P)
	/// where P is the market price and D is demand, or quantity sold.
	/// 
	/// We can model future market demand in several ways, ranging from
	/// no model at all to a full blown economic model.
	/// 
	/// The basic model is that there is no model; the future will be
	/// exactly like today.  The demand is unchanged by changes in price.
	/// (Go into the shop and ask for the next model of TV, and see how
	/// it works.)
	/// 
	/// If we have more specific knowledge about the market (for example,
	/// arrived by looking carefully at a testing market like a test-town)
	/// we can be a little more specific.  We can say that there is a
	/// maximum quantity expected to be sold when the price is zero (anything
	/// above I won't be able to make anyway), and that there is no higher
	/// price at which anyone would consider buying.  We can use this
	/// prior information to model the market as a straight line between
	/// zero demand at the given price and a maximum sales at no cost.
	/// 
	/// Finally, we can use the most detailed information about the market,
	/// and model the market as a linear approximation to an exponential
	/// demand function
	/// </remarks>
	[Lazy]
	public class Demand
	{
		private double price;
		private long quantity;
		private double elasticity;
		private double maxPrice;
		private long maxMarket;
		/// <summary>
		/// Derived from maxPrice and maxMarket. It stays zero until PotentialMarketSize is positive
		/// and both setters have run.
		/// </summary>
		private double slope;
		
		public double MaximumPrice
		{
			get { return maxPrice; }
			set
			{
				maxPrice = value;
				// Guarding on maxMarket avoids a division by zero; e.g. 100.0 over 1000000 gives a
				// slope of -0.0001.
				if (maxMarket > 0)
					slope = -maxPrice / maxMarket;
			}
		}
		
		public long PotentialMarketSize
		{
			get { return maxMarket; }
			set
			{
				maxMarket = value;
				// This setter also needs maxPrice, so the slope is computed by whichever of the
				// two setters runs second.
				if (maxMarket > 0 && maxPrice > 0)
					slope = -maxPrice / maxMarket;
			}
		}
		
		public double FixedElasticity
		{
			set
			{
				// The sign is dropped, so -5.0 and 5.0 give the same model.
				elasticity = value;
				if (elasticity < 0)
					elasticity = -elasticity;
			}
		}

		public void KnownMarket(double price, long quantity)
		{
			this.price = price;
			this.quantity = quantity;
		}

		public virtual double Price(long quantity)
		{	
			return 0.0;
		}

		[AlternativeImplementation("Price")]
		protected double PriceFromKnownMarket(long quantity)
		{
			return price;
		}
		
		[AlternativeImplementation("Price")]
		protected double PriceFromLinearDemand(long quantity)
		{
			// With a slope of -0.0001 and a maxPrice of 100, a quantity of 500000 gives 50.
			return maxPrice + quantity * slope;
		}
		
		[AlternativeImplementation("Price")]
		protected double PriceFromElasticity(long quantity)
		{
			// A known quantity of zero makes this divide by zero, and an elasticity of zero does
			// the same in the next line.
			double percentChange = (double)(quantity - this.quantity) / this.quantity;
			return price * (1 - percentChange / elasticity);
		}
		
		public virtual long Quantity(double price)
		{
			return 0;
		}
		
		[AlternativeImplementation("Quantity")]
		protected long QuantityFromKnownMarket(double price)
		{
			// Simple - the market is known
			if (price <= this.price)
				return quantity;
			else
				return 0;
		}
		
		[AlternativeImplementation("Quantity")]
		protected long QuantityFromLinearDemand(double price)
		{
			// Fairly simple - the market has a known upper bound 
			// and a known price at which the market is saturated.
			if (price < maxPrice)
				return (long)(maxMarket * (1 - price / maxPrice));
			else
				return 0;
		}
		
		[AlternativeImplementation("Quantity")]
		protected long QuantityFromElasticity(double price)
		{
			double percentChange = (price - this.price) / this.price;
			// With quantity 1000, price 10 and elasticity 5, a price of 11 gives 1000 * (1 -
			// 0.1*5) = 500.
			long theQuantity = (long)(quantity * (1 - percentChange * elasticity));
			// Steep price rises would otherwise give negative sales, so the result is clamped at
			// zero.
			if (theQuantity < 0)
				theQuantity = 0;
			return theQuantity;
		}
		
		public virtual double Elasticity(long quantity)
		{
			return elasticity;
		}
		
		[AlternativeImplementation("Elasticity")]
		protected double ElasticityFromLinearDemand(long quantity)
		{
			// This is pretty rough, but will give a good enough number
			// for the moment.
			double percentChangeInQuantity = 1.1 * quantity / quantity;
			double percentChangeInPrice = 
				PriceFromLinearDemand((long)(1.1 * quantity)) / PriceFromLinearDemand(quantity);
			return percentChangeInQuantity / percentChangeInPrice;
		}
	}
}
