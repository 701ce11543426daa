/*
 * Overrides the BaseClass methods so that each call first asks a model for a method index. The
 * model is built in the constructor from the base type. A nonzero index sends the call, with its
 * arguments boxed in order, through InvokeMethodImplementation. Zero falls back to the BaseClass
 * implementation.
 */
using System;

namespace Lazy.Example {
  public class LazyClass : BaseClass {
    private LazyObjectModel model;

    public LazyClass() {
      // GetType() is the runtime type, so for a subclass of LazyClass the model comes from that
      // subclass's base, not from BaseClass.
      model = LazyFactory.GetObjectModel(this.GetType().BaseType);
    }

    private float SampleMSILnoParams() {
      return (float)model.InvokeMethod(this, 3, new object[] { });
    }

    private object SampleMSILObject() {
      return model.InvokeMethod(this, 3, new object[] { });
    }

    private object SampleMSILwithParam(int a) {
      return model.InvokeMethod(this, 3, new object[] { a });
    }

    private object SampleMSILwithParamObject(object a) {
      return model.InvokeMethod(this, 3, new object[] { a });
    }

    private object SampleMSILwithParams(int a, int b) {
      return model.InvokeMethod(this, 3, new object[] { a, b });
    }

    private object SampleMSILwithParams(int a, int b, int c) {
      return model.InvokeMethod(this, 3, new object[] { a, b, c });
    }

    public override int LazyMethod(/*GENERIC PARAMETER*/) {
      /* GENERIC INVOKE PART */
      int methodIndex = model.LazyMethodIndex(this, 3);
      if (methodIndex != 0)
        return (int)model.InvokeMethodImplementation(this, 3, methodIndex, new object[] { });
      return base.LazyMethod(/*PARAMETERS*/);
      /* END GENERIC INVOKE PART */
    }

    public override float LazyMethod2(/*GENERIC PARAMETER*/ bool b, byte bt, char c, short s, int i, long l, float f, double d, decimal m) {
      /* GENERIC INVOKE PART */
      int methodIndex = model.LazyMethodIndex(this, 3);
      // The result is unboxed with a float cast, which throws InvalidCastException if the model
      // returns any other type.
      if (methodIndex != 0)
        return (float)model.InvokeMethodImplementation(this, 3, methodIndex, new object[] { b, bt, c, s, i, l, f, d, m });
      return base.LazyMethod2(/*PARAMETERS*/ b, bt, c, s, i, l, f, d, m);
      /* END GENERIC INVOKE PART */
    }

    /// <summary>
    /// Printing the object prints its model instead.
    /// </summary>
    public override string ToString() {
      return model.ToString();
    }
  }
}
