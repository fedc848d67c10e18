/*
 * Represents CFF operands as int, float, or float-with-raw-bytes values and keeps them in
 * CffStack, a bounded doubly linked list. The links live on the operands themselves (AboveMe
 * toward the top, BelowMe toward the bottom). This lets the stack be read from the top with Peek,
 * PeekAt and Pop, or from the bottom with Dequeue, and lets Roll rotate a range by relinking
 * instead of copying. Clone returns a new operand whose links are unset.
 */
namespace GrapeCity.Documents.Text
{
    // CFF spec: https://wwwimages2.adobe.com/content/dam/acom/en/devnet/font/pdfs/5176.CFF.pdf

    internal abstract class CffOperand
    {
        protected CffOperand() { }

        public abstract float Value { get; }
        public abstract CffOperand Clone();

        public CffOperand AboveMe { get; set; }
        public CffOperand BelowMe { get; set; }

        public virtual bool IsInteger => false;

        /// <summary>
        /// Only CffIntOperand overrides this, so reading it on a float operand calls
        /// Err.OperandHasNoIntValue, and 0 is returned if that call comes back.
        /// </summary>
        public virtual int IntValue
        {
            get
            {
                Err.OperandHasNoIntValue();
                return 0;
            }
        }
    }

    internal class CffIntOperand : CffOperand
    {
        private readonly int _intValue;

        internal CffIntOperand(int value)
        {
            _intValue = value;
        }

        public override bool IsInteger => true;

        public override int IntValue => _intValue;

        /// <summary>
        /// Implicit int-to-float conversion, so integers beyond 2^24 in magnitude may be rounded.
        /// </summary>
        public override float Value => _intValue;

        public override CffOperand Clone()
        {
            return new CffIntOperand(_intValue);
        }
    }

    internal class CffFloatOperand : CffOperand
    {
        private readonly float _value;

        internal CffFloatOperand(float value)
        {
            _value = value;
        }

        public override float Value => _value;

        public override CffOperand Clone()
        {
            return new CffFloatOperand(_value);
        }
    }

    internal class CffFloatWithBits : CffFloatOperand
    {
        internal CffFloatWithBits(float value, byte[] bits)
            : base(value)
        {
            Bits = bits;
        }

        /// <summary>
        /// Clone passes this same array reference on, so copies share the bytes.
        /// </summary>
        internal byte[] Bits { get; }

        public override CffOperand Clone()
        {
            return new CffFloatWithBits(Value, Bits);
        }
    }

    internal class CffStack
    {
        private CffOperand _top;
        private CffOperand _bottom;
        private readonly int _maxDepth;

        internal CffStack(int maxDepth)
        {
            _maxDepth = maxDepth;
        }

        internal int Count { get; private set; } = 0;

        internal void Clear()
        {
            _top = null;
            _bottom = null;
            Count = 0;
        }

        internal void Push(CffOperand operand)
        {
            if (Count == _maxDepth)
            {
                Err.CffStackOverflow(_maxDepth);
            }
            // The first operand becomes both top and bottom; later ones are linked above the
            // current top.
            if (Count > 0)
            {
                _top.AboveMe = operand;
                operand.BelowMe = _top;
                _top = operand;
                ++Count;
            }
            else
            {
                _top = operand;
                _bottom = operand;
                Count = 1;
            }
        }

        internal CffOperand Peek()
        {
            if (Count == 0)
            {
                Err.CffStackIsEmpty();
            }
            return _top;
        }

        /// <summary>
        /// Index 0 is the top and index k follows k BelowMe links: after pushing a, b, c, PeekAt(1)
        /// returns b.
        /// </summary>
        internal CffOperand PeekAt(int index)
        {
            if (index >= Count || index < 0)
            {
                Err.CffStackIndexOutOfRange(index, Count);
            }
            var operand = _top;
            for (; index > 0; --index)
            {
                operand = operand.BelowMe;
            }
            return operand;
        }

        internal CffOperand Pop()
        {
            if (Count == 0)
            {
                Err.CffStackIsEmpty();
            }
            // Only _top moves here; _bottom and the popped operand's links stay as they were.
            --Count;
            var operand = _top;
            _top = operand.BelowMe;
            return operand;
        }

        internal int PopInt()
        {
            if (Count == 0)
            {
                Err.CffStackIsEmpty();
            }
            --Count;
            var operand = _top;
            _top = operand.BelowMe;
            return operand.IntValue;
        }

        internal float PopFloat()
        {
            if (Count == 0)
            {
                Err.CffStackIsEmpty();
            }
            --Count;
            var operand = _top;
            _top = operand.BelowMe;
            return operand.Value;
        }

        /// <summary>
        /// Reads from the bottom, the earliest operand pushed, advancing _bottom along AboveMe;
        /// _top is not touched.
        /// </summary>
        internal CffOperand Dequeue()
        {
            if (Count == 0)
            {
                Err.CffStackIsEmpty();
            }
            --Count;
            var operand = _bottom;
            _bottom = operand.AboveMe;
            return operand;
        }

        internal int DequeueInt()
        {
            if (Count == 0)
            {
                Err.CffStackIsEmpty();
            }
            --Count;
            var operand = _bottom;
            _bottom = operand.AboveMe;
            return operand.IntValue;
        }

        internal float DequeueFloat()
        {
            if (Count == 0)
            {
                Err.CffStackIsEmpty();
            }
            --Count;
            var operand = _bottom;
            _bottom = operand.AboveMe;
            return operand.Value;
        }

        /// <summary>
        /// Rotates the top n operands by j places toward the top, wrapping around: with a b c d (d
        /// on top), Roll(1, 3) gives a d b c.
        /// </summary>
        internal void Roll(int j, int n)
        {
            if (n > Count || n <= 0)
            {
                Err.CffStackIndexOutOfRange(n - 1, Count);
            }
            // C# % keeps the sign, so j=-1, n=3 becomes -1 and then 2; a j that is a multiple of n
            // leaves the stack unchanged.
            j %= n;
            if (j < 0)
            {
                j += n;
            }
            else if (j == 0)
            {
                return;
            }

            var operand = _top;
            // For the whole stack, the ends are joined and the new top is found j links down. For
            // a b c with j=1, operand stops on b, so c becomes the bottom, giving c a b.
            if (n == Count)
            {
                // rolling the entire stack
                for (; j > 0; --j)
                {
                    operand = operand.BelowMe;
                }
                _top.AboveMe = _bottom;
                _bottom.BelowMe = _top;
                _bottom = operand.AboveMe;
                _top = operand;
            }
            else
            {
                n -= j;
                for (; j > 0; --j)
                {
                    operand = operand.BelowMe;
                }
                var aboveSon = operand.AboveMe;
                var son = operand;
                for (; n > 0; --n)
                {
                    son = son.BelowMe;
                }
                // aboveSon is the lowest of the top j entries, son the entry just below the rolled
                // range, and aboveDad the lowest of the other n-j. Tracing a b c d, j=1, n=3: d is
                // spliced onto a, b is placed above d, and c becomes the top.
                var aboveDad = son.AboveMe;
                son.AboveMe = aboveSon;
                aboveSon.BelowMe = son;
                _top.AboveMe = aboveDad;
                aboveDad.BelowMe = _top;
                _top = operand;
            }
        }
    }
}
