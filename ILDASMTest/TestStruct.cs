/*
 * Declares a value type holding two integers that are exposed through the read-write properties X
 * and Y.
 */
namespace ILDASMTest
{
    struct TestStruct
    {
        private int x;
        private int y;
        /// <summary>
        /// Because this is a struct, assignment copies both fields, so setting X on a copy leaves
        /// the original unchanged.
        /// </summary>
        public TestStruct(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
        public int X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }
        public int Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }
    }
}
