/*
 * xUnit facts that fix the expected operand behaviour: what CreateOperand accepts, clone
 * independence and each class's SetObject rule, the wrapping To* casts, and the checked ConvertTo
 * with its overflow and unsupported-type errors. They also cover the unsigned flag and
 * ToUInt64Value. Each fact builds fresh operands, so no state passes between them.
 */
using System;
using Xunit;

public class OperatorEvaluatorTests
{
	[Fact]
	public void HoldsEachNumberAndRefusesOtherValues()
	{
		// Each value is negative and of a different boxed type, so sign and type both have to
		// round-trip.
		foreach (object value in new object[] { -5, -5L, -5.5f, -5.5 })
		{
			OperatorEvaluator.NumericValueBase operand = OperatorEvaluator.CreateOperand( value );

			Assert.Equal( value, operand.GetObject() );
			Assert.Equal( value.GetType(), operand.GetValueType() );
			Assert.Equal( Type.GetTypeCode( value.GetType() ), operand.GetTypeCode() );
			Assert.Equal( value, operand.Clone().GetObject() );
		}

		Assert.Throws<ArgumentException>( () => OperatorEvaluator.CreateOperand( "5" ) );
		Assert.Throws<ArgumentException>( () => OperatorEvaluator.CreateOperand( null ) );
	}

	[Fact]
	public void CloneIsIndependentAndSetObjectKeepsEachClassRule()
	{
		OperatorEvaluator.NumericValueBase original = OperatorEvaluator.CreateOperand( 7 );
		OperatorEvaluator.ArgumentHolder copy = original.Clone();
		copy.SetObject( "9" );
		Assert.Equal( 7, original.GetObject() );
		Assert.Equal( 9, copy.GetObject() );

		OperatorEvaluator.NumericValueBase longOperand = OperatorEvaluator.CreateOperand( 1L );
		// Expects the fraction rounded to even, so 2.5 gives 2, not 3.
		longOperand.SetObject( 2.5 );
		Assert.Equal( 2L, longOperand.GetObject() );

		OperatorEvaluator.NumericValueBase floatOperand = OperatorEvaluator.CreateOperand( 1f );
		// Expects null to become 0, as the Convert methods do.
		floatOperand.SetObject( null );
		Assert.Equal( 0f, floatOperand.GetObject() );

		OperatorEvaluator.NumericValueBase doubleOperand = OperatorEvaluator.CreateOperand( 1.0 );
		doubleOperand.SetObject( 2.5 );
		Assert.Equal( 2.5, doubleOperand.GetObject() );
		// A boxed int is expected to be refused with InvalidCastException, so the double setter
		// does not convert like the others.
		Assert.Throws<InvalidCastException>( () => doubleOperand.SetObject( 3 ) );
	}

	[Fact]
	public void ConvertsUnchecked()
	{
		OperatorEvaluator.NumericValueBase intOperand = OperatorEvaluator.CreateOperand( -1 );
		Assert.True( intOperand.ToBoolean() );
		// -1 keeps its bit pattern: all ones gives 255 as a byte and 4294967295 as a uint.
		Assert.Equal( ( byte )255, intOperand.ToByte() );
		Assert.Equal( 4294967295u, intOperand.ToUInt32() );
		Assert.Equal( new IntPtr( -1 ), intOperand.ToIntPtr() );
		Assert.Equal( new UIntPtr( 4294967295u ), intOperand.ToUIntPtr() );

		OperatorEvaluator.NumericValueBase longOperand = OperatorEvaluator.CreateOperand( 65601L );
		// 65601 is 65536 + 65, so 16 bits keep 65, which is 'A' as a char and 65 as a short.
		Assert.Equal( 'A', longOperand.ToChar() );
		Assert.Equal( ( short )65, longOperand.ToInt16() );
		Assert.False( OperatorEvaluator.CreateOperand( 0L ).ToBoolean() );

		OperatorEvaluator.NumericValueBase floatOperand = OperatorEvaluator.CreateOperand( 3.7f );
		// Float to integer truncates toward zero, so 3.7 gives 3.
		Assert.Equal( 3, floatOperand.ToInt32() );
		Assert.Equal( ( ushort )3, floatOperand.ToUInt16() );
		// NaN compares unequal to 0, so it reads as true.
		Assert.True( OperatorEvaluator.CreateOperand( float.NaN ).ToBoolean() );

		OperatorEvaluator.NumericValueBase doubleOperand = OperatorEvaluator.CreateOperand( -2.9 );
		// -2.9 truncates toward zero to -2, not down to -3.
		Assert.Equal( -2L, doubleOperand.ToInt64() );
		Assert.Equal( ( sbyte )-2, doubleOperand.ToSByte() );
		Assert.Equal( -2.9f, doubleOperand.ToSingle() );
	}

	[Fact]
	public void ConvertsChecked()
	{
		Assert.Equal( ( byte )200, OperatorEvaluator.CreateOperand( 200 ).ConvertTo( typeof( byte ), false ) );
		Assert.Equal( 300L, OperatorEvaluator.CreateOperand( 300L ).ConvertTo( typeof( long ), false ) );
		Assert.Equal( 3, OperatorEvaluator.CreateOperand( 3.7f ).ConvertTo( typeof( int ), false ) );
		Assert.Equal( ( short )-3, OperatorEvaluator.CreateOperand( -3.7 ).ConvertTo( typeof( short ), false ) );
		Assert.Equal( 3L, OperatorEvaluator.CreateOperand( 3.7f ).ConvertTo( typeof( long ), false ) );
		Assert.Equal( 2.5, OperatorEvaluator.CreateOperand( 2.5f ).ConvertTo( typeof( double ), false ) );
		Assert.Equal( -3L, OperatorEvaluator.CreateOperand( -3.7 ).ConvertTo( typeof( long ), false ) );
		Assert.Equal( 2.5, OperatorEvaluator.CreateOperand( 2.5 ).ConvertTo( typeof( double ), false ) );
	}

	[Fact]
	public void ConvertToThrowsOnOverflowAndOnTypesNotListed()
	{
		Assert.Throws<OverflowException>( () => OperatorEvaluator.CreateOperand( 300 ).ConvertTo( typeof( byte ), false ) );
		Assert.Throws<OverflowException>( () => OperatorEvaluator.CreateOperand( -1L ).ConvertTo( typeof( ulong ), false ) );
		// In a checked cast NaN has no integer value, so it overflows like an out-of-range number.
		Assert.Throws<OverflowException>( () => OperatorEvaluator.CreateOperand( float.NaN ).ConvertTo( typeof( int ), false ) );
		Assert.Throws<OverflowException>( () => OperatorEvaluator.CreateOperand( 1e10 ).ConvertTo( typeof( int ), false ) );

		// Targets with no case throw ArgumentException, even float for a float operand.
		Assert.Throws<ArgumentException>( () => OperatorEvaluator.CreateOperand( 1 ).ConvertTo( typeof( string ), false ) );
		Assert.Throws<ArgumentException>( () => OperatorEvaluator.CreateOperand( 1L ).ConvertTo( typeof( decimal ), false ) );
		Assert.Throws<ArgumentException>( () => OperatorEvaluator.CreateOperand( 1f ).ConvertTo( typeof( float ), false ) );
		Assert.Throws<ArgumentException>( () => OperatorEvaluator.CreateOperand( 1.0 ).ConvertTo( typeof( string ), false ) );
	}

	[Fact]
	public void UnsignedReadsANegativeSourceAsUnsigned()
	{
		// With unsigned set, -1 is read as its 32-bit pattern, 4294967295.
		Assert.Equal( 4294967295u, OperatorEvaluator.CreateOperand( -1 ).ConvertTo( typeof( uint ), true ) );
		// -1L read unsigned is 2^64 - 1; as a double that rounds to 2^64, the value the literal
		// also gives.
		Assert.Equal( 18446744073709551615.0, OperatorEvaluator.CreateOperand( -1L ).ConvertTo( typeof( double ), true ) );
		// 2^64 - 1 does not fit a long, so the checked conversion throws.
		Assert.Throws<OverflowException>( () => OperatorEvaluator.CreateOperand( -1L ).ConvertTo( typeof( long ), true ) );
		// The double path casts to uint first under checked, so a negative value throws before
		// reaching sbyte.
		Assert.Throws<OverflowException>( () => OperatorEvaluator.CreateOperand( -1.0 ).ConvertTo( typeof( sbyte ), true ) );
	}

	[Fact]
	public void IntConvertedToUInt64GivesAUInt64()
	{
		object signed = OperatorEvaluator.CreateOperand( 5 ).ConvertTo( typeof( ulong ), false );
		// The 32-bit read gives 4294967295, where ToUInt64Value sign-extends to 64 bits.
		object unsigned = OperatorEvaluator.CreateOperand( -1 ).ConvertTo( typeof( ulong ), true );

		Assert.IsType<ulong>( signed );
		Assert.Equal( 5UL, signed );
		Assert.IsType<ulong>( unsigned );
		Assert.Equal( 4294967295UL, unsigned );
		Assert.Throws<OverflowException>( () => OperatorEvaluator.CreateOperand( -1 ).ConvertTo( typeof( ulong ), false ) );
	}

	[Fact]
	public void ReinterpretsAsUnsigned64Bit()
	{
		OperatorEvaluator.ArgumentHolder fromLong = OperatorEvaluator.CreateOperand( -1L ).ToUInt64Value();
		Assert.Equal( typeof( ulong ), fromLong.GetValueType() );
		Assert.Equal( 18446744073709551615UL, fromLong.GetObject() );

		// Expects 3.7 truncated to 3 before it is wrapped as a ulong.
		Assert.Equal( 3UL, OperatorEvaluator.CreateOperand( 3.7 ).ToUInt64Value().GetObject() );
	}
}
