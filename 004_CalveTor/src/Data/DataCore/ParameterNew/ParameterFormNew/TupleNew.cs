/*
 * Immutable generic tuples built by inheritance: each size extends the previous one and adds one
 * read-only item set in its constructor. A four-item tuple therefore exposes Item1 to Item4 and
 * can be passed wherever a smaller one is expected.
 */
namespace CalveTor.Data.DataCore.ParameterNew.ParameterFormNew
{
    internal class TupleNew<T1>
    {
        private readonly T1 _item1;

        public T1 Item1
        {
            get { return _item1; }
        }

        public TupleNew(T1 item)
        {
            _item1 = item;
        }
    }

    internal class TupleNew<T1, T2> : TupleNew<T1>
    {
        private readonly T2 _item2;
        public T2 Item2
        {
            get { return _item2; }
        }

        public TupleNew(T1 item, T2 item2) : base(item)
        {
            _item2 = item2;
        }
    }
    internal class TupleNew<T1, T2, T3> : TupleNew<T1, T2>
    {
        /// <summary>
        /// Each level keeps its own private field, and the base constructor fills the earlier items
        /// first.
        /// </summary>
        private readonly T3 _item2;
        public T3 Item3
        {
            get { return _item2; }
        }

        public TupleNew(T1 item, T2 item2, T3 item3) : base(item, item2)
        {
            _item2 = item3;
        }
    }

    internal class TupleNew<T1, T2, T3, T4> : TupleNew<T1, T2, T3>
    {
        private readonly T4 _item2;
        public T4 Item4
        {
            get { return _item2; }
        }

        public TupleNew(T1 item, T2 item2, T3 item3, T4 item4) : base(item, item2, item3)
        {
            _item2 = item4;
        }
    }

}
