// Stand-in for MonoMod's IL cursor over Mono.Cecil.
using System;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Collections.Generic;

namespace MonoMod.Cil;

public enum MoveType { Before, After }

public class ILContext
{
    public delegate void Manipulator(ILContext il);

    public readonly Collection<Instruction> Instrs;
    public ILContext(MethodDefinition method) => Instrs = method.Body.Instructions;
}

public class ILCursor
{
    private readonly Collection<Instruction> instrs;
    private int index;

    public ILCursor(ILContext context) => instrs = context.Instrs;

    public bool TryGotoNext(params Func<Instruction, bool>[] predicates) => TryGotoNext(MoveType.Before, predicates);

    public bool TryGotoNext(MoveType moveType, params Func<Instruction, bool>[] predicates)
    {
        for (int i = index; i + predicates.Length <= instrs.Count; i++)
            if (Enumerable.Range(0, predicates.Length).All(j => predicates[j](instrs[i + j])))
            {
                index = moveType == MoveType.After ? i + predicates.Length : i;
                return true;
            }
        return false;
    }

    public void EmitDelegate<T>(T callback) where T : Delegate
    {
        // The delegate itself becomes the call's operand, unlike MonoMod's EmitDelegate, which
        // emits instructions that fetch and invoke it.
        Instruction call = Instruction.Create(OpCodes.Nop);
        call.OpCode = OpCodes.Call;
        call.Operand = callback;
        instrs.Insert(index++, call);
    }
}

public static class ILPatternMatchingExt
{
    public static bool MatchLdfld(this Instruction instr, string typeFullName, string name) =>
        instr.OpCode == OpCodes.Ldfld && instr.Operand is FieldReference field && field.DeclaringType.FullName == typeFullName && field.Name == name;

    /// <summary>
    /// Only the long ldc.i4 form matches; MonoMod also accepts ldc.i4.s and the short constant
    /// opcodes.
    /// </summary>
    public static bool MatchLdcI4(this Instruction instr, int value) => instr.OpCode == OpCodes.Ldc_I4 && (int)instr.Operand == value;

    public static bool MatchLdcR4(this Instruction instr, float value) => instr.OpCode == OpCodes.Ldc_R4 && (float)instr.Operand == value;
}
