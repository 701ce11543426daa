/*
 * Default virtual methods: LazyMethod returns 1, LazyMethod2 returns 0 whatever its arguments.
 */
using System;

namespace Lazy.Example {

  public class BaseClass {
    public virtual int LazyMethod() {
      return 1;
    }
    public virtual float LazyMethod2(bool b, byte bt, char c, short s, int i, long l, float f, double d, decimal m) {
      return 0;
    }
  }
}
