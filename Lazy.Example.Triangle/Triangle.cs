namespace Lazy.Example
{
	using System;

		/// <summary>
		/// Triangle
		///
		/// All formules:
		///
		/// #1 Area() return area;
		///
		/// #2 From Height
		///
		/// AreaFromHeightA (heightA*sideA/2);
		/// AreaFromHeightB (heightB*sideB/2);
		/// AreaFromHeightC (heightC*sideC/2);
		/// 
		/// #3 From Angle
		///  
		/// AreaFromSideA|a| (sideA * sideA * Math.Sin(angleB)*Math.Sin(angleC) / Math.Sin(angleA) / 2);
		/// AreaFromSideB|b| (sideB * sideB * Math.Sin(angleA)*Math.Sin(angleC) / Math.Sin(angleB) / 2);
		/// AreaFromSideC|c| (sideC * sideC * Math.Sin(angleA)*Math.Sin(angleB) / Math.Sin(angleC) / 2);
        /// 
		/// #4 From Two Sides
		///
		/// AreaFrom2SidesA: sideB*sideC*Math.Sin(angleA)/2
		/// AreaFrom2SidesB: sideA*sideC*Math.Sin(angleB)/2
		/// AreaFrom2SidesC: sideA*sideB*Math.Sin(angleC)/2
		/// 
		/// #5 From three Sides (Heron's formula)
		/// 
		/// AreaFrom3Sides: (k=(side1+side2+side3)/2); S=Math.Sqrt(k*(k-side1)*(k-side2)*(k-side3));
		/// </summary>
		[Lazy.Lazy]
		public class Triangle
		{
			public double sideA; //side opposite to angle A

			public double sideB; //side opposite to angle B

			public double sideC; //side opposite to angle C

			public double heightA;
			public double heightB;
			public double heightC;

			/// <summary>
			/// angle A is radian
			/// </summary>
			private double angleA; // angle between side B and C

			private double angleB; //angle between side A and C

			private double angleC; // angle between side A and B

			public double area;

			/// <summary>
			/// Setting one angle fills in a third only when one of the other two is already above
			/// zero, so setting two angles in any order completes the set; a stored angle of zero
			/// or less counts as unset.
			/// </summary>
			public double AngleA
			{
				set
				{
					this.angleA = value;
					if (this.angleB > 0)
					{
						// When both other angles are already set, angleB wins and angleC is
						// overwritten, so a third explicit set can replace an earlier value.
						this.angleC = (Math.PI - this.angleA - this.angleB);
					}
					else if (this.angleC > 0)
					{
						this.angleB = (Math.PI - this.angleA - this.angleC);
					}
				}
				get
				{
					return this.angleA;
				}
			}

			public double AngleB
			{
				set
				{
					this.angleB = value;
					if (this.angleA > 0)
					{
						this.angleC = (Math.PI - this.angleB - this.angleA);
					}
					else if (this.angleC > 0)
					{
						this.angleA = (Math.PI - this.angleB - this.angleC);
					}
				}
				get
				{
					return this.angleB;
				}
			}

			public double AngleC
			{
				set
				{
					this.angleC = value;
					if (this.angleB > 0)
					{
						this.angleA = (Math.PI - this.angleC - this.angleB);
					}
					else if (this.angleA > 0)
					{
						this.angleB = (Math.PI - this.angleC - this.angleA);
					}
				}
				get
				{
					return this.angleC;
				}
			}

			/// <summary>
			/// Base implementation that only returns the stored area; the alternatives below carry
			/// the same Area tag and compute it from other fields instead.
			/// </summary>
			public virtual double Area()
			{
				return this.area;
			}

			[Lazy.AlternativeImplementation ("Area")]
			public double AreaFromHeightA()
			{

				return (this.sideA * this.heightA) / 2;
			}

			[Lazy.AlternativeImplementation ("Area")]
			public double AreaFromHeightB()
			{

				return (this.sideB * this.heightB) / 2;
			}

			[Lazy.AlternativeImplementation ("Area") ]
			public double AreaFromHeightC()
			{
				return (this.sideC * this.heightC) / 2;
			}

			[Lazy.AlternativeImplementation ("Area") ]
			public double AreaFromSideA()
			{
				// Law of sines gives b = a*sin(B)/sin(A); the product with sin(C) yields the
				// height on side a, e.g. a=6 with all angles PI/3 gives 6*sin(PI/3)=5.196 and area
				// 15.588.
				double tmpHeightA = this.sideA*Math.Sin(this.angleB)*Math.Sin(this.angleC)/Math.Sin(this.angleA);
				return (this.sideA * tmpHeightA) / 2;
			}

			[Lazy.AlternativeImplementation ("Area") ]
			public double AreaFromSideB()
			{
				// A zero angleB makes the divisor zero, giving infinity or NaN rather than an
				// exception.
				double tmpHeightB = this.sideB*Math.Sin(this.angleA)*Math.Sin(this.angleC)/Math.Sin(this.angleB);
				return (this.sideB * tmpHeightB) / 2;
			}

			[Lazy.AlternativeImplementation ("Area") ]
			public double AreaFromSideC()
			{
				double tmpHeightC = this.sideC*Math.Sin(this.angleA)*Math.Sin(this.angleB)/Math.Sin(this.angleC);
				return (this.sideC * tmpHeightC) / 2;
			}

			[Lazy.AlternativeImplementation ("Area") ]
			public double AreaFrom2SidesA()
			{
				// Angle A lies between sides b and c, so a right angle there gives b*c/2, e.g.
				// 4*3/2=6.
				return this.sideB * this.sideC * Math.Sin(this.angleA) / 2;
			}

			[Lazy.AlternativeImplementation ("Area") ]
			public double AreaFrom2SidesB()
			{
				return this.sideA*this.sideC*Math.Sin(this.angleB) / 2;
			}

			[Lazy.AlternativeImplementation ("Area") ]
			public double AreaFrom2SidesC()
			{
				return this.sideA*this.sideB*Math.Sin(this.angleC) / 2;
			}

			[Lazy.AlternativeImplementation ("Area")]
			public double AreaFrom3Sides()
			{
				// Heron's formula: for sides 3, 4, 5, k=6 and the area is sqrt(6*3*2*1)=6; sides
				// that break the triangle inequality make the product negative and Sqrt return
				// NaN.
				double k = (this.sideA + this.sideB + this.sideC) / 2;
				return (Math.Sqrt(k*(k - this.sideA)*(k - this.sideB)*(k - this.sideC)));
			}

		}
}
