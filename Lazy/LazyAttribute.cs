/*
 * Class marker that LazyObjectModel.IsLazy tests for, counting only a directly declared attribute.
 */
using System;

namespace Lazy
{
	[AttributeUsage(AttributeTargets.Class)]
	public class LazyAttribute : Attribute
	{
		public LazyAttribute()
		{
			
		}
	}
}
