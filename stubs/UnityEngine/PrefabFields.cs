// Stands in for what the editor knows of a serialized reference: whether it points at a prefab asset (the code instantiates it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly Dictionary<short, OpCode> opcodes = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(f => (OpCode)f.GetValue(null)).ToDictionary(o => o.Value);
        // per module: the fields the code reads anywhere, and those whose value it instantiates
        static readonly Dictionary<Module, HashSet<int>[]> scanned = new Dictionary<Module, HashSet<int>[]>();

        /// <summary>True if the code hands the field's value (or its gameObject/transform) to Instantiate, directly or
        /// through its own methods that instantiate that argument: a prefab reference, not a scene child.</summary>
        internal static bool IsInstantiated(FieldInfo f) { return Scanned(f.Module)[1].Contains(f.MetadataToken); }
        /// <summary>True if any code of the field's module reads the field.</summary>
        internal static bool IsRead(FieldInfo f) { return Scanned(f.Module)[0].Contains(f.MetadataToken); }
        static HashSet<int>[] Scanned(Module module)
        {
            HashSet<int>[] sets;
            lock (scanned)
                if (!scanned.TryGetValue(module, out sets)) scanned[module] = sets = Scan(module);
            return sets;
        }

        struct Op { public OpCode code; public int token; }

        static HashSet<int>[] Scan(Module module)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var bodies = new List<KeyValuePair<MethodBase, Op[]>>();
            foreach (var t in module.GetTypes())
                foreach (var m in t.GetMethods(all).Cast<MethodBase>().Concat(t.GetConstructors(all)))
                {
                    var body = m.GetMethodBody();
                    if (body != null) bodies.Add(new KeyValuePair<MethodBase, Op[]>(m, Parse(body.GetILAsByteArray())));
                }
            // the game's methods that instantiate one of their arguments (token << 8 | position), until no more turn up
            var takers = new HashSet<long>();
            for (int before = -1; before != takers.Count;)
            {
                before = takers.Count;
                foreach (var b in bodies)
                    for (int i = 0; i < b.Value.Length; i++)
                    {
                        int arg = ArgIndex(b.Value[i], b.Key);
                        if (arg >= 0 && Consumed(b.Value, i, b.Key, takers)) takers.Add((long)b.Key.MetadataToken << 8 | (uint)arg);
                    }
            }
            var read = new HashSet<int>();
            var fields = new HashSet<int>();
            foreach (var b in bodies)
                for (int i = 0; i < b.Value.Length; i++)
                {
                    var code = b.Value[i].code;
                    if (code != OpCodes.Ldfld && code != OpCodes.Ldsfld && code != OpCodes.Ldflda) continue;
                    int token;
                    try { token = module.ResolveField(b.Value[i].token, Context(b.Key.DeclaringType), Context(b.Key)).MetadataToken; } catch (Exception) { continue; }
                    read.Add(token);
                    if (code != OpCodes.Ldflda && Consumed(b.Value, i, b.Key, takers)) fields.Add(token);
                }
            return new[] { read, fields };
        }
        static Type[] Context(MemberInfo m)
        {
            var t = m as Type;
            return t != null ? (t.IsGenericType ? t.GetGenericArguments() : null) : ((MethodBase)m).IsGenericMethod ? ((MethodBase)m).GetGenericArguments() : null;
        }

        // follows the value pushed at i on the evaluation stack to the instruction that takes it: Instantiate or an instantiating method
        static bool Consumed(Op[] ops, int i, MethodBase m, HashSet<long> takers)
        {
            int above = 0; // values pushed on top of ours
            for (int j = i + 1; j < ops.Length && j < i + 12; j++)
            {
                var op = ops[j];
                if (op.code.FlowControl == FlowControl.Branch || op.code.FlowControl == FlowControl.Cond_Branch || op.code.FlowControl == FlowControl.Return) return false;
                MethodBase callee = null;
                if (op.code.OperandType == OperandType.InlineMethod)
                    try { callee = m.Module.ResolveMethod(op.token, Context(m.DeclaringType), Context(m)); } catch (Exception) { return false; }
                int pops = Pops(op.code, callee), pushes = Pushes(op.code, callee);
                if (pops <= above) { above += pushes - pops; continue; }
                if (callee == null) { if (above == 0 && (op.code == OpCodes.Castclass || op.code == OpCodes.Isinst)) continue; return false; }
                int position = pops - 1 - above - (callee.IsStatic || op.code == OpCodes.Newobj ? 0 : 1);
                if (callee.Name == "Instantiate" && callee.DeclaringType == typeof(Object)) return position == 0;
                if ((callee.Name == "get_gameObject" || callee.Name == "get_transform") && pops == 1) continue;
                return callee.Module == m.Module && position >= 0 && takers.Contains((long)callee.MetadataToken << 8 | (uint)position);
            }
            return false;
        }

        static int ArgIndex(Op op, MethodBase m)
        {
            int n = op.code == OpCodes.Ldarg_0 ? 0 : op.code == OpCodes.Ldarg_1 ? 1 : op.code == OpCodes.Ldarg_2 ? 2 : op.code == OpCodes.Ldarg_3 ? 3
                : op.code == OpCodes.Ldarg_S || op.code == OpCodes.Ldarg ? op.token : -1;
            return n < 0 ? -1 : m.IsStatic ? n : n - 1;
        }
        static int Pops(OpCode c, MethodBase callee)
        {
            if (c.StackBehaviourPop == StackBehaviour.Varpop)
                return callee == null ? 99 : callee.GetParameters().Length + (callee.IsStatic || c == OpCodes.Newobj ? 0 : 1);
            string s = c.StackBehaviourPop.ToString();
            return s == "Pop0" ? 0 : s.Split('_').Length;
        }
        static int Pushes(OpCode c, MethodBase callee)
        {
            if (c.StackBehaviourPush == StackBehaviour.Varpush)
                return callee is MethodInfo && ((MethodInfo)callee).ReturnType == typeof(void) ? 0 : 1;
            string s = c.StackBehaviourPush.ToString();
            return s == "Push0" ? 0 : s.Split('_').Length;
        }

        static Op[] Parse(byte[] il)
        {
            var ops = new List<Op>();
            for (int p = 0; p < il.Length;)
            {
                short v = il[p] == 0xFE ? (short)(0xFE00 | il[p + 1]) : il[p];
                p += il[p] == 0xFE ? 2 : 1;
                OpCode code;
                if (!opcodes.TryGetValue(v, out code)) break;
                var op = new Op { code = code };
                switch (code.OperandType)
                {
                    case OperandType.InlineNone: break;
                    case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: op.token = il[p]; p += 1; break;
                    case OperandType.InlineVar: op.token = BitConverter.ToUInt16(il, p); p += 2; break;
                    case OperandType.InlineI8: case OperandType.InlineR: p += 8; break;
                    case OperandType.InlineSwitch: p += 4 + 4 * BitConverter.ToInt32(il, p); break;
                    default: op.token = BitConverter.ToInt32(il, p); p += 4; break;
                }
                ops.Add(op);
            }
            return ops.ToArray();
        }
    }
}
