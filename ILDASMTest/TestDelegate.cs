/*
 * Wraps Math.Sin, Math.Cos and a local increment in one delegate type. It prints 0, 1 and 11, then
 * waits for a line of input.
 */
using System;
namespace ILDASMTest
{
    class TestDelegate
    {
        private delegate double Del(double x);
        static double incremento(double x)
        {
            // Only the parameter's copy is incremented, so the caller's value stays unchanged.
            return ++x;
        }
        static void Main(string[] args)
        {
            Del sin = new Del(Math.Sin);
            Del cos = new Del(Math.Cos);
            Del sucesor = new Del(incremento);
            Console.WriteLine(sin(0));
            Console.WriteLine(cos(0));
            Console.WriteLine(sucesor(10));
            Console.ReadLine();
        }
    }
}
