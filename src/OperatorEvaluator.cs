/*
 * Wraps one int, long, float or double as an operand of the operator evaluator and converts it to
 * other primitive and pointer-sized types. The To* methods use plain casts, while ConvertTo uses
 * checked casts that throw OverflowException when the value cannot be represented, and throws
 * ArgumentException for target types it does not list. The unsigned flag of ConvertTo makes some
 * targets read the stored bits as an unsigned number first. Pointer conversions pick a 32- or
 * 64-bit path from IntPtr.Size or UIntPtr.Size. Clone copies the held value into a new operand,
 * and SetObject replaces it in place.
 */
using System;

public partial class OperatorEvaluator
{
	private sealed partial class IntOperand :
		OperatorEvaluator.NumericValueBase
	{
		/// <summary>
		/// Any type code not listed, including Single, Char and Decimal, falls through to the
		/// ArgumentException.
		/// </summary>
		public override object ConvertTo(Type type, bool unsigned)
		{
			if (type == typeof(IntPtr))
			{
				// On a 32-bit process the value must fit in an int. Inside checked, the (uint)
				// step also throws for negatives, so an unsigned -1 is rejected here, but on
				// 64-bit the unchecked widening below turns it into 4294967295.
				if (IntPtr.Size == 4)
				{
					int narrow = unsigned ? checked((int)(uint)intValue) : intValue;
					return new IntPtr(narrow);
				}

				long wide = unsigned ? (long)(uint)intValue : intValue;
				return new IntPtr(wide);
			}

			if (type == typeof(UIntPtr))
			{
				// The unsigned path reads the bits as they are, so -1 becomes 4294967295, while
				// the signed path throws for any negative value.
				uint pointerValue = unsigned ? (uint)intValue : checked((uint)intValue);
				return new UIntPtr(pointerValue);
			}

			switch (Type.GetTypeCode(type))
			{
			case TypeCode.SByte:
				// The whole expression is checked, so the inner (uint) step throws for negatives
				// too. Either way 200 fails for SByte and succeeds for Byte.
				return unsigned ? checked((sbyte)(uint)intValue) : checked((sbyte)intValue);

			case TypeCode.Byte:
				return unsigned ? checked((byte)(uint)intValue) : checked((byte)intValue);

			case TypeCode.Int16:
				return unsigned ? checked((short)(uint)intValue) : checked((short)intValue);

			case TypeCode.UInt16:
				return unsigned ? checked((ushort)(uint)intValue) : checked((ushort)intValue);

			case TypeCode.Int32:
				return unsigned ? checked((int)(uint)intValue) : intValue;

			case TypeCode.UInt32:
				// The unsigned cast is unchecked on purpose here, so -1 gives uint.MaxValue,
				// whereas the signed path throws.
				return unsigned ? (uint)intValue : checked((uint)intValue);

			case TypeCode.Int64:
				return unsigned ? (long)(uint)intValue : intValue;

			case TypeCode.UInt64:
				return unsigned ? (ulong)(uint)intValue : checked((ulong)intValue);

			case TypeCode.Double:
				// Every int and uint value is exact in a double, so this case never overflows.
				return unsigned ? (double)(uint)intValue : intValue;
			}

			throw new ArgumentException();
		}
	}

	/// <summary>
	/// The 64-bit counterpart of the int operand, holding its value in longValue.
	/// </summary>
	private sealed class LongOperand :
		OperatorEvaluator.NumericValueBase
	{
		private long longValue;

		public LongOperand( long value )
		{
			longValue = value;
		}

		public override Type GetValueType()
		{
			return typeof( long );
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Int64;
		}

		/// <summary>
		/// Reinterprets the bits, so -1 becomes 18446744073709551615.
		/// </summary>
		public override OperatorEvaluator.ArgumentHolder ToUInt64Value()
		{
			return new OperatorEvaluator.UInt64Value( ( ulong )longValue );
		}

		public override OperatorEvaluator.ArgumentHolder Clone()
		{
			return new OperatorEvaluator.LongOperand( longValue );
		}

		public override object GetObject()
		{
			return longValue;
		}

		public override void SetObject( object value )
		{
			// Convert.ToInt64 accepts any IConvertible value: fractional values round to the
			// nearest even integer, out-of-range values throw OverflowException, and null gives 0.
			longValue = Convert.ToInt64( value );
		}

		public override bool ToBoolean()
		{
			return longValue != 0;
		}

		/// <summary>
		/// Unlike ConvertTo, these narrowing casts carry no checked keyword, so in the default
		/// unchecked context they keep only the low bits: 300 becomes 44 as a byte.
		/// </summary>
		public override char ToChar()
		{
			return (char)longValue;
		}

		public override byte ToByte()
		{
			return (byte)longValue;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)longValue;
		}

		public override short ToInt16()
		{
			return (short)longValue;
		}

		public override int ToInt32()
		{
			return (int)longValue;
		}

		public override long ToInt64()
		{
			return longValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)longValue;
		}

		public override uint ToUInt32()
		{
			return (uint)longValue;
		}

		public override ulong ToUInt64()
		{
			return (ulong)longValue;
		}

		/// <summary>
		/// Values whose magnitude is above 2^24 for float, or 2^53 for double, may lose their low
		/// digits.
		/// </summary>
		public override float ToSingle()
		{
			return longValue;
		}

		public override double ToDouble()
		{
			return longValue;
		}

		public override IntPtr ToIntPtr()
		{
			if (IntPtr.Size != 4)
			{
				return new IntPtr( longValue );
			}

			// The cast to int truncates first, so a 32-bit process never hits the
			// OverflowException that new IntPtr(long) raises there for large values.
			return new IntPtr( ( int )longValue );
		}

		public override UIntPtr ToUIntPtr()
		{
			if (UIntPtr.Size == 4)
			{
				return new UIntPtr( ( uint )longValue );
			}

			return new UIntPtr( ( ulong )longValue );
		}

		public override object ConvertTo(Type type, bool unsigned)
		{
			if (type == typeof( IntPtr ))
			{
				// The checked (ulong) step throws for negatives, so with unsigned set, -1 is
				// rejected rather than wrapped.
				long pointerValue = unsigned ? checked( ( long )( ulong )longValue ) : longValue;
				return new IntPtr( pointerValue );
			}

			if (type == typeof( UIntPtr ))
			{
				// Unsigned reads the bits unchecked, so -1 becomes ulong.MaxValue, while the
				// signed path throws for negatives.
				ulong pointerValue = unsigned ? ( ulong )longValue : checked( ( ulong )longValue );
				return new UIntPtr( pointerValue );
			}

			switch (Type.GetTypeCode( type ))
			{
			case TypeCode.SByte:
				return unsigned ? checked( ( sbyte )( ulong )longValue ) : checked( ( sbyte )longValue );

			case TypeCode.Byte:
				return unsigned ? checked( ( byte )( ulong )longValue ) : checked( ( byte )longValue );

			case TypeCode.Int16:
				return unsigned ? checked( ( short )( ulong )longValue ) : checked( ( short )longValue );

			case TypeCode.UInt16:
				return unsigned ? checked( ( ushort )( uint )longValue ) : checked( ( ushort )longValue );

			case TypeCode.Int32:
				return unsigned ? checked( ( int )( ulong )longValue ) : checked( ( int )longValue );

			case TypeCode.UInt32:
				return unsigned ? checked( ( uint )( ulong )longValue ) : checked( ( uint )longValue );

			case TypeCode.Int64:
				return unsigned ? checked( ( long )( ulong )longValue ) : longValue;

			case TypeCode.UInt64:
				return unsigned ? ( ulong )longValue : checked( ( ulong )longValue );

			case TypeCode.Double:
				// The unchecked (ulong) step turns -1 into about 1.8446744073709552E19 before
				// widening.
				return unsigned ? ( double )( ulong )longValue : longValue;
			}

			throw new ArgumentException();
		}
	}

	/// <summary>
	/// Single-precision operand, holding its value in floatValue. Its integer conversions truncate
	/// toward zero, so 2.7 becomes 2.
	/// </summary>
	private sealed class FloatOperand :
		OperatorEvaluator.NumericValueBase
	{
		private float floatValue;

		public FloatOperand( float value )
		{
			floatValue = value;
		}

		public override Type GetValueType()
		{
			return typeof( float );
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Single;
		}

		public override OperatorEvaluator.ArgumentHolder Clone()
		{
			return new OperatorEvaluator.FloatOperand( floatValue );
		}

		public override object GetObject()
		{
			return floatValue;
		}

		public override void SetObject( object value )
		{
			floatValue = Convert.ToSingle( value );
		}

		public override bool ToBoolean()
		{
			// Any non-zero value, NaN included, gives true.
			return Convert.ToBoolean( floatValue );
		}

		public override sbyte ToSByte()
		{
			// An unchecked cast of NaN or of an out-of-range float gives an unspecified value of
			// the target type rather than an exception.
			return (sbyte)floatValue;
		}

		public override short ToInt16()
		{
			return (short)floatValue;
		}

		public override int ToInt32()
		{
			return (int)floatValue;
		}

		public override long ToInt64()
		{
			return (long)floatValue;
		}

		public override char ToChar()
		{
			return (char)floatValue;
		}

		public override byte ToByte()
		{
			return (byte)floatValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)floatValue;
		}

		public override uint ToUInt32()
		{
			return (uint)floatValue;
		}

		public override ulong ToUInt64()
		{
			return (ulong)floatValue;
		}

		public override float ToSingle()
		{
			return floatValue;
		}

		public override double ToDouble()
		{
			return floatValue;
		}

		public override IntPtr ToIntPtr()
		{
			if (IntPtr.Size != 4)
			{
				return new IntPtr( ( long )floatValue );
			}

			return new IntPtr( ( int )floatValue );
		}

		public override UIntPtr ToUIntPtr()
		{
			if (IntPtr.Size != 4)
			{
				return new UIntPtr( ( ulong )floatValue );
			}

			return new UIntPtr( ( uint )floatValue );
		}

		public override object ConvertTo(Type type, bool unsigned)
		{
			if (type == typeof( IntPtr ))
			{
				// The unsigned flag is ignored for pointers. The checked cast throws for NaN and
				// for values outside the long or ulong range.
				return new IntPtr( checked( ( long )floatValue ) );
			}

			if (type == typeof( UIntPtr ))
			{
				return new UIntPtr( checked( ( ulong )floatValue ) );
			}

			switch (Type.GetTypeCode( type ))
			{
			case TypeCode.SByte:
				// The unsigned path goes through uint, so -5.0 throws here, while the signed path
				// returns -5.
				return unsigned ? checked( ( sbyte )( uint )floatValue ) : checked( ( sbyte )floatValue );

			case TypeCode.Int16:
				return unsigned ? checked( ( short )( uint )floatValue ) : checked( ( short )floatValue );

			case TypeCode.Int32:
				return checked( ( int )floatValue );

			case TypeCode.Int64:
				return checked( ( long )floatValue );

			case TypeCode.Byte:
				return checked( ( byte )floatValue );

			case TypeCode.UInt16:
				return checked( ( ushort )floatValue );

			case TypeCode.UInt32:
				return checked( ( uint )floatValue );

			case TypeCode.UInt64:
				return checked( ( ulong )floatValue );

			// Widening to double is exact, and no case returns a float, so Single itself reaches
			// the ArgumentException.
			case TypeCode.Double:
				return ( double )floatValue;
			}

			throw new ArgumentException();
		}
	}

	private sealed partial class DoubleOperand :
		OperatorEvaluator.NumericValueBase
	{
		/// <summary>
		/// Double-precision value held by this operand.
		/// </summary>
		private double doubleValue;

		public DoubleOperand( double value )
		{
			doubleValue = value;
		}

		public override Type GetValueType()
		{
			return typeof( double );
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Double;
		}

		public override OperatorEvaluator.ArgumentHolder Clone()
		{
			return new OperatorEvaluator.DoubleOperand( doubleValue );
		}

		public override object GetObject()
		{
			return doubleValue;
		}

		public override void SetObject( object value )
		{
			// A direct unboxing cast, unlike the Convert calls of the other operands, so only a
			// boxed double is accepted: a boxed int throws InvalidCastException and null throws
			// NullReferenceException.
			doubleValue = (double)value;
		}

		public override bool ToBoolean()
		{
			return Convert.ToBoolean( doubleValue );
		}

		public override sbyte ToSByte()
		{
			return (sbyte)doubleValue;
		}

		public override short ToInt16()
		{
			return (short)doubleValue;
		}

		public override int ToInt32()
		{
			return (int)doubleValue;
		}

		public override long ToInt64()
		{
			return (long)doubleValue;
		}

		public override char ToChar()
		{
			return (char)doubleValue;
		}

		public override byte ToByte()
		{
			return (byte)doubleValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)doubleValue;
		}

		public override uint ToUInt32()
		{
			return (uint)doubleValue;
		}

		public override ulong ToUInt64()
		{
			return (ulong)doubleValue;
		}

		public override float ToSingle()
		{
			// Rounds to the nearest float, and magnitudes beyond float range become infinity.
			return (float)doubleValue;
		}

		public override double ToDouble()
		{
			return doubleValue;
		}

		public override IntPtr ToIntPtr()
		{
			// The casts here are not checked, so out-of-range values and NaN give an unspecified
			// pointer value instead of throwing.
			if (IntPtr.Size != 4)
			{
				return new IntPtr( ( long )doubleValue );
			}

			return new IntPtr( ( int )doubleValue );
		}

		public override UIntPtr ToUIntPtr()
		{
			if (IntPtr.Size != 4)
			{
				return new UIntPtr( ( ulong )doubleValue );
			}

			return new UIntPtr( ( uint )doubleValue );
		}
	}
}
