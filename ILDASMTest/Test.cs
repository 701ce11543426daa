/*
 * A set of small, independent methods, each built around one C# construct: comparison chains,
 * string switches, while, do-while and for loops, exception handlers, foreach, recursion and
 * block-scoped locals. They share no state with each other. Several of them write to the console,
 * and the rest only return a computed value.
 */
using System;
namespace ILDASMTest
{
    public class Test
    {
        private int field;
        public Test(int x)
        {
            field = x;
        }
        /// <summary>
        /// Returns the sign of a minus b without subtracting, so large values cannot overflow. For
        /// example, (3, 7) gives -1 and (7, 7) gives 0.
        /// </summary>
        public int TestIf(int a, int b)
        {
            if (a > b) return 1;
            else if (a < b) return -1;
            else return 0;
        }
        /// <summary>
        /// Matching is case-sensitive, so "josé" goes to the default greeting. Every branch ends in
        /// the same "ok" return.
        /// </summary>
        public string TestSwitch(string nombre)
        {
         switch (nombre)       
         {
            case "José":
                Console.WriteLine("Hola José. Buenos días");
                break;
            case "Paco":
                  Console.WriteLine("Hola Paco. Me alegro de verte");
                  break;
            default:
                Console.WriteLine("Hola {0}", nombre);
                break;
         }
         return "ok";
      }
        /// <summary>
        /// Two labels share each body. A null label matches case null and returns 2 instead of
        /// reaching default. For example, "winner" gives 1 and "other" gives 0.
        /// </summary>
        static int TestGoto(string label)
        {
            switch (label)
            {
                case "fastest":
                case "winner":
                    return 1;
                case null:
                case "runner-up":
                    return 2;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Sums 0 through n-1, so n = 4 gives 0+1+2+3 = 6. When n is 0 or less the loop never runs
        /// and the result is 0.
        /// </summary>
        public int TestWhile(int n)
        {
            int i = 0;
            int s = 0;
            while (i < n)
            {
                s += i;
                i ++;
            }
            return s;
        }
        /// <summary>
        /// The body runs once before the test, so n of 0 or less still adds i = 0 and returns 0. A
        /// large n stops once the sum reaches 10000, at i = 142 with a sum of 10011.
        /// </summary>
        public int TestDoWhile(int n)
        {
            int i = 0;
            int s = 0;
            do
            {
                s += i;
                i++;
            } while ((s < 10000) && (i < n));
            return s;
        }
        public int TestFor(int n)
        {
            int s = 0;
            for (int i = 0; i < n; i++) s += i;
            return s;
        }
        /// <summary>
        /// Equals the square of (0+1+...+n-1). For n = 3 that is 3 squared, which is 9.
        /// </summary>
        public int TestNestedFor(int n)
        {
            int s = 0;
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++) s += i * j;
            return s;
        }
        /// <summary>
        /// The thrown Exception is not an ArgumentNullException, so the general catch prints
        /// "catch" and then finally prints "finally". Nothing propagates to the caller.
        /// </summary>
        public void TestException()
        {
            try
            {
                Console.WriteLine("try");
                throw new Exception("message");
            }
            catch (ArgumentNullException)
            {
                Console.WriteLine("Null argument");
            }
            catch
            {
                Console.WriteLine("catch");
            }
            finally
            {
                Console.WriteLine("finally");
            }
        }
        public static void TestForeach(string[] args)
        {
            foreach (string s in args) Console.WriteLine(s);
        }
        /// <summary>
        /// Computes n factorial, so 5 gives 120. Any n of 1 or less, including negatives, returns
        /// 1.
        /// </summary>
        public static int TestRecursion(int n)
        {
            return ((n > 1) ? (n * TestRecursion(n - 1)) : 1);
        }
        /// <summary>
        /// x is 120, so z is 110 and is printed. z exists only inside the if block.
        /// </summary>
        public static void TestLocalVariables()
        {
            int x = TestRecursion(5);
            if (x > 10)
            {
                int z = x - 10;
                Console.WriteLine(z);
            }
        }
    }
}
