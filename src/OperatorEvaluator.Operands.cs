/*
 * Wraps boxed int, long, float and double values in operands that can be read back, cloned,
 * overwritten and converted. CreateOperand picks the class from the runtime type. ArgumentHolder
 * sets the read, clone and write contract. NumericValueBase adds To* casts, a ConvertTo taking an
 * unsigned flag, and ToUInt64Value, which rewraps any operand as a ulong holder.
 */
using System;

public partial class OperatorEvaluator
{
	/// <summary>
	/// Gives the operand for a boxed int, long, float or double; anything else, null included,
	/// throws ArgumentException.
	/// </summary>
	public static OperatorEvaluator.NumericValueBase CreateOperand( object value )
	{
		// Type patterns match only the exact boxed type, so a boxed short, uint or decimal also
		// falls through to the exception.
		switch (value)
		{
		case int intValue:
			return new OperatorEvaluator.IntOperand( intValue );

		case long longValue:
			return new OperatorEvaluator.LongOperand( longValue );

		case float floatValue:
			return new OperatorEvaluator.FloatOperand( floatValue );

		case double doubleValue:
			return new OperatorEvaluator.DoubleOperand( doubleValue );
		}

		throw new ArgumentException();
	}

	public abstract class ArgumentHolder
	{
		public abstract Type GetValueType();

		public abstract OperatorEvaluator.ArgumentHolder Clone();

		public abstract object GetObject();

		public abstract void SetObject( object value );
	}

	/// <summary>
	/// The IntOperand casts below wrap out-of-range values, while the DoubleOperand ConvertTo
	/// throws OverflowException for them.
	/// </summary>
	public abstract class NumericValueBase :
		OperatorEvaluator.ArgumentHolder
	{
		public abstract TypeCode GetTypeCode();

		public abstract bool ToBoolean();

		public abstract char ToChar();

		public abstract sbyte ToSByte();

		public abstract byte ToByte();

		public abstract short ToInt16();

		public abstract ushort ToUInt16();

		public abstract int ToInt32();

		public abstract uint ToUInt32();

		public abstract long ToInt64();

		public abstract ulong ToUInt64();

		public abstract float ToSingle();

		public abstract double ToDouble();

		public abstract IntPtr ToIntPtr();

		public abstract UIntPtr ToUIntPtr();

		public abstract object ConvertTo(Type type, bool unsigned);

		/// <summary>
		/// The result follows the subclass's ToUInt64 rule; for an IntOperand holding -1 the cast
		/// sign-extends, giving 18446744073709551615.
		/// </summary>
		public virtual OperatorEvaluator.ArgumentHolder ToUInt64Value()
		{
			return new OperatorEvaluator.UInt64Value( ToUInt64() );
		}
	}

	private sealed class UInt64Value :
		OperatorEvaluator.ArgumentHolder
	{
		private ulong ulongValue;

		public UInt64Value( ulong value )
		{
			ulongValue = value;
		}

		public override Type GetValueType()
		{
			return typeof( ulong );
		}

		public override OperatorEvaluator.ArgumentHolder Clone()
		{
			return new OperatorEvaluator.UInt64Value( ulongValue );
		}

		public override object GetObject()
		{
			return ulongValue;
		}

		public override void SetObject( object value )
		{
			ulongValue = Convert.ToUInt64( value );
		}
	}

	private sealed partial class IntOperand
	{
		private int intValue;

		public IntOperand( int value )
		{
			intValue = value;
		}

		public override Type GetValueType()
		{
			return typeof( int );
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Int32;
		}

		public override OperatorEvaluator.ArgumentHolder Clone()
		{
			return new OperatorEvaluator.IntOperand( intValue );
		}

		public override object GetObject()
		{
			return intValue;
		}

		/// <summary>
		/// Convert.ToInt32 returns 0 for null and rounds fractions to even, so 2.5 gives 2.
		/// </summary>
		public override void SetObject( object value )
		{
			intValue = Convert.ToInt32( value );
		}

		public override bool ToBoolean()
		{
			return intValue != 0;
		}

		public override char ToChar()
		{
			return ( char )intValue;
		}

		public override byte ToByte()
		{
			// Keeps the low 8 bits: 300 gives 44 and -1 gives 255.
			return ( byte )intValue;
		}

		public override sbyte ToSByte()
		{
			return ( sbyte )intValue;
		}

		public override short ToInt16()
		{
			return ( short )intValue;
		}

		public override int ToInt32()
		{
			return intValue;
		}

		public override long ToInt64()
		{
			return intValue;
		}

		public override ushort ToUInt16()
		{
			return ( ushort )intValue;
		}

		public override uint ToUInt32()
		{
			return ( uint )intValue;
		}

		public override ulong ToUInt64()
		{
			// The int is sign-extended first, so -1 gives 18446744073709551615, not 4294967295.
			return ( ulong )intValue;
		}

		public override float ToSingle()
		{
			return intValue;
		}

		public override double ToDouble()
		{
			return intValue;
		}

		public override IntPtr ToIntPtr()
		{
			return new IntPtr( intValue );
		}

		/// <summary>
		/// The 32 bits are read as a uint, as ConvertTo does with unsigned set, so -1 gives 4294967295.
		/// </summary>
		public override UIntPtr ToUIntPtr()
		{
			return new UIntPtr( ( uint )intValue );
		}
	}

	private sealed partial class DoubleOperand
	{
		public override object ConvertTo(Type type, bool unsigned)
		{
			// Type.GetTypeCode gives TypeCode.Object for IntPtr and UIntPtr, so they must be
			// matched here before the switch.
			if (type == typeof( IntPtr ))
			{
				// Truncates toward zero; NaN or a value beyond long range throws
				// OverflowException.
				return new IntPtr( checked( ( long )doubleValue ) );
			}

			if (type == typeof( UIntPtr ))
			{
				return new UIntPtr( checked( ( ulong )doubleValue ) );
			}

			// An enum type yields its underlying integral code; a null type yields Empty and
			// throws below.
			switch (Type.GetTypeCode( type ))
			{
			case TypeCode.SByte:
				// With unsigned set the value must first fit uint, so -1.0 throws; 200.0 passes
				// that cast but then exceeds sbyte and throws too.
				return unsigned ? checked( ( sbyte )( uint )doubleValue ) : checked( ( sbyte )doubleValue );

			case TypeCode.Int16:
				return unsigned ? checked( ( short )( uint )doubleValue ) : checked( ( short )doubleValue );

			case TypeCode.Int32:
				// The unsigned flag is ignored from here on; -3.7 gives -3 and 1e10 throws.
				return checked( ( int )doubleValue );

			case TypeCode.Int64:
				return checked( ( long )doubleValue );

			case TypeCode.Byte:
				// Range is checked after truncation, so -0.9 gives 0 rather than throwing.
				return checked( ( byte )doubleValue );

			case TypeCode.UInt16:
				return checked( ( ushort )doubleValue );

			case TypeCode.UInt32:
				return checked( ( uint )doubleValue );

			case TypeCode.UInt64:
				return checked( ( ulong )doubleValue );

			case TypeCode.Double:
				return doubleValue;
			}

			// Reached for Single, Decimal, Char, Boolean, String and any other target not handled
			// above.
			throw new ArgumentException();
		}
	}
}
