/*
 * Demonstrates operands built by CreateOperand: a 16-bit char truncation, an unsigned read of -1,
 * a checked conversion failing with OverflowException, a 64-bit unsigned reinterpretation, and a
 * clone changed without touching its source.
 */
using System;

// 65601 is 65536 + 65, so keeping 16 bits leaves 'A'.
OperatorEvaluator.NumericValueBase letter = OperatorEvaluator.CreateOperand( 65601L );
Console.WriteLine( "ToChar of 65601L: " + letter.ToChar() );

OperatorEvaluator.NumericValueBase minusOne = OperatorEvaluator.CreateOperand( -1 );
Console.WriteLine( "ConvertTo ulong of -1, unsigned: " + minusOne.ConvertTo( typeof( ulong ), true ) );

try
{
	OperatorEvaluator.CreateOperand( 300 ).ConvertTo( typeof( byte ), false );
}
catch (OverflowException error)
{
	Console.WriteLine( "ConvertTo byte of 300: " + error.Message );
}

Console.WriteLine( "ToUInt64Value of -1L: " + OperatorEvaluator.CreateOperand( -1L ).ToUInt64Value().GetObject() );

OperatorEvaluator.NumericValueBase original = OperatorEvaluator.CreateOperand( 7 );
OperatorEvaluator.ArgumentHolder copy = original.Clone();
copy.SetObject( "9" );
Console.WriteLine( "Clone set to \"9\": " + copy.GetObject() + ", original: " + original.GetObject() );
