/*
 * Console demo that creates Lot objects through LazyFactory and prints the model read from one of
 * them. It then changes Area, MBR, Photograph and Perimeter one step at a time. After each step it
 * prints the lot's area values and compares GetArea with the model's InvokeMethod result, then
 * waits for a line of input.
 */
using System;

namespace Lazy.Example {
  public class LazyLotTest {

    public static void Test() {
      LazyObjectModel model1 = new LazyObjectModel(typeof(LotImplementation));

      Lot lot = (Lot)LazyFactory.Create(typeof(Lot));
      Lot lot2 = (Lot)LazyFactory.Create(typeof(Lot));
      // This overwrites the model built above with the one read by reflection from lot's field,
      // which all later comparisons use.
      model1 = (LazyObjectModel)lot.GetType().GetField(LazyType.MODEL_FIELD).GetValue(lot);

      Console.Out.WriteLine("LAZY OBJECT MODEL");
      Console.Out.WriteLine();
      Console.Out.WriteLine(model1);
      Console.Out.WriteLine();
      Console.Out.WriteLine();
      Console.Out.WriteLine("LAZY OBJECT EVOLUTION");
      Console.Out.WriteLine();

      lot.Area = 10;
      ShowLot(lot);
      ShowArea(lot, model1);
      lot.MBR = new Rectangle(1, 4, 1, 4);
      ShowLot(lot);
      ShowArea(lot, model1);
      lot.Area = 0;
      ShowLot(lot);
      ShowArea(lot, model1);
      lot.Photograph = new Image();
      ShowLot(lot);
      ShowArea(lot, model1);
      lot.Perimeter = new Polygon(new Point[] { new Point(0, 0), new Point(2, 0), new Point(0, 2) });
      ShowLot(lot);
      ShowArea(lot, model1);
      lot.MBR = null;
      ShowLot(lot);
      ShowArea(lot, model1);
      lot.Area = 10.5f;
      ShowLot(lot);
      ShowArea(lot, model1);
      LotSubclass sub = new LotSubclass();
      Console.WriteLine("SUBCLASS " + sub.Area);

      Console.In.ReadLine();
    }

    static float GetArea(LazyObjectModel model, Lot lot) {
      // Prints the Method of the model's entry 0 for lot, then invokes that entry with no
      // arguments and unboxes the result as float.
      Console.Write("[" + model.LazyMethod(lot, 0).Method + "] ");
      return (float)model.InvokeMethod(lot, 0, new object[] { });
    }

    static void ShowLot(Lot lot) {
      Console.Out.WriteLine();
      Console.Out.WriteLine("Lot: " + lot);
      // These casts throw InvalidCastException unless the factory's object derives from
      // LotImplementation.
      Console.Out.WriteLine("- Area " + ((LotImplementation)lot).GetArea());
      Console.Out.WriteLine("- MBR " + ((LotImplementation)lot).GetAreaFromMBR());
      Console.Out.WriteLine("- Perimeter " + ((LotImplementation)lot).GetAreaFromPerimeter());
    }

    static void ShowArea(Lot lot, LazyObjectModel model) {
      float a = lot.GetArea();
      float c = GetArea(model, lot);
      Console.WriteLine("LAZY " + "Area = " + a + " vs. " + c);
    }


    [STAThread]
    static void Main(string[] args) {
      Test();
    }

  }
}
