/*
 * Invertible arithmetic steps on doubles: each CalculatorBase subclass stores one operand at
 * construction, applies its operation in Calculate and the inverse in ReverseCalculate, so
 * ReverseCalculate(Calculate(x)) gives x back up to floating-point rounding except at the edge
 * cases noted below.
 */
using System;

/// <summary>
/// Contract: ReverseCalculate undoes Calculate using the same instance's operand.
/// </summary>
public abstract class CalculatorBase
{
    public abstract double Calculate(double value);
    public abstract double ReverseCalculate(double value);
}

public class PlusCalculator : CalculatorBase
{
    /// <summary>
    /// Operand fixed at construction; both directions read it, and it cannot change afterwards.
    /// </summary>
    private readonly double _calculatorNumber;

    public PlusCalculator(double number)
    {
        _calculatorNumber = number;
    }

    public override double Calculate(double value)
    {
        return value + _calculatorNumber;
    }

    public override double ReverseCalculate(double value)
    {
        return value - _calculatorNumber;
    }
}

public class SubtractCalculator : CalculatorBase
{
    private readonly double _calculatorNumber;

    public SubtractCalculator(double number)
    {
        _calculatorNumber = number;
    }

    public override double Calculate(double value)
    {
        return value - _calculatorNumber;
    }

    public override double ReverseCalculate(double value)
    {
        return value + _calculatorNumber;
    }
}

public class MultiplyCalculator : CalculatorBase
{
    private readonly double _calculatorNumber;

    public MultiplyCalculator(double number)
    {
        _calculatorNumber = number;
    }

    public override double Calculate(double value)
    {
        return value * _calculatorNumber;
    }

    public override double ReverseCalculate(double value)
    {
        // With operand 0, Calculate returns 0 and this divides by zero, which for double yields
        // Infinity or NaN instead of throwing.
        return value / _calculatorNumber;
    }
}

public class DivideCalculator : CalculatorBase
{
    private readonly double _calculatorNumber;

    public DivideCalculator(double number)
    {
        _calculatorNumber = number;
    }

    public override double Calculate(double value)
    {
        // An operand of 0 yields ±Infinity or NaN; double division does not throw.
        return value / _calculatorNumber;
    }

    public override double ReverseCalculate(double value)
    {
        return value * _calculatorNumber;
    }
}

public class PowCalculator : CalculatorBase
{
    private readonly double _calculatorNumber;

    public PowCalculator(double number)
    {
        _calculatorNumber = number;
    }

    public override double Calculate(double value)
    {
        return Math.Pow(value, _calculatorNumber);
    }

    public override double ReverseCalculate(double value)
    {
        // Takes the operand-th root through the exponent 1/n: with operand 3, Calculate(2) = 8 and
        // this returns about 2. A negative value gives NaN for a non-integer exponent, and with
        // operand 2, Calculate(-3) = 9 reverses to 3.
        return Math.Pow(value, 1 / _calculatorNumber);
    }
}
