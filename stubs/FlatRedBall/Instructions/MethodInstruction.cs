// Stand-in for the FlatRedBall engine: MethodInstruction<T>, an instruction that calls a method,
// found by name, on a target object with the given arguments.
using System;
using System.Reflection;

namespace FlatRedBall.Instructions
{
    public class MethodInstruction<T> : Instruction
    {
        readonly T mTarget;
        readonly string mMethodToCall;
        readonly object[] mArguments;

        public MethodInstruction(T targetObject, string methodToCall, object[] arguments, double timeToExecute)
        {
            mTarget = targetObject;
            mMethodToCall = methodToCall;
            mArguments = arguments ?? new object[0];
            TimeToExecute = timeToExecute;
        }

        public T Target
        {
            get { return mTarget; }
        }

        /// <summary>
        /// Calls the target's method named methodToCall whose parameters accept the arguments.
        /// Throws MissingMethodException when there is none.
        /// </summary>
        public override void Execute()
        {
            Type type = mTarget != null ? mTarget.GetType() : typeof(T);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

            foreach (MethodInfo method in type.GetMethods(flags))
            {
                if (method.Name == mMethodToCall && Accepts(method.GetParameters()))
                {
                    method.Invoke(method.IsStatic ? null : (object)mTarget, mArguments);
                    return;
                }
            }
            throw new MissingMethodException(type.FullName, mMethodToCall);
        }

        bool Accepts(ParameterInfo[] parameters)
        {
            if (parameters.Length != mArguments.Length)
            {
                return false;
            }
            for (int i = 0; i < parameters.Length; i++)
            {
                Type parameterType = parameters[i].ParameterType;
                object argument = mArguments[i];
                if (argument == null)
                {
                    if (parameterType.IsValueType && Nullable.GetUnderlyingType(parameterType) == null)
                    {
                        return false;
                    }
                }
                else if (!parameterType.IsInstanceOfType(argument))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
