// Stands in for the UI toolkit's EventDelegate: a call to a method picked by its target and its
// name, as kept in the widgets' event lists (a button's onClick, an input's onChange...).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Calls the target's method by name (public or not, declared on the target's type or a base
/// type), with the values of its parameters, or a callback given directly.
/// </summary>
[Serializable]
public class EventDelegate
{
    /// <summary>
    /// A value handed to the method: the member <c>field</c> of <c>obj</c> when a field is named,
    /// else <c>obj</c> itself, unless a value was set directly.
    /// </summary>
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;

        private object mValue;

        public Parameter()
        {
        }

        public Parameter(UnityEngine.Object obj, string field)
        {
            this.obj = obj;
            this.field = field;
        }

        public Parameter(object value)
        {
            mValue = value;
        }

        public object value
        {
            get
            {
                if (mValue != null)
                {
                    return mValue;
                }
                if (obj == null || string.IsNullOrEmpty(this.field))
                {
                    return obj;
                }
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                FieldInfo fieldInfo = obj.GetType().GetField(this.field, flags);
                if (fieldInfo != null)
                {
                    return fieldInfo.GetValue(obj);
                }
                PropertyInfo propertyInfo = obj.GetType().GetProperty(this.field, flags);
                return propertyInfo != null ? propertyInfo.GetValue(obj, null) : null;
            }
            set
            {
                mValue = value;
            }
        }
    }

    public delegate void Callback();

    private MonoBehaviour mTarget;
    private string mMethodName;
    private Callback mCachedCallback;
    private MethodInfo mMethod;
    private Parameter[] mParameters;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        mCachedCallback = call;
        mTarget = call != null ? call.Target as MonoBehaviour : null;
        mMethodName = call != null ? call.Method.Name : null;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    /// <summary>Behaviour whose method is called.</summary>
    public MonoBehaviour target
    {
        get { return mTarget; }
    }

    /// <summary>Name of the called method.</summary>
    public string methodName
    {
        get { return mMethodName; }
    }

    /// <summary>One entry for each parameter of the method; their values are passed on Execute.</summary>
    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null)
            {
                MethodInfo method = FindMethod();
                int count = method != null ? method.GetParameters().Length : 0;
                mParameters = new Parameter[count];
                for (int i = 0; i < count; i++)
                {
                    mParameters[i] = new Parameter();
                }
            }
            return mParameters;
        }
    }

    /// <summary>True when there is something to call.</summary>
    public bool isValid
    {
        get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
    }

    /// <summary>Forgets the target, the method and the callback: nothing is called any more.</summary>
    public void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mCachedCallback = null;
        mMethod = null;
        mParameters = null;
    }

    /// <summary>
    /// Calls the method. Returns false when the target is gone or has no such method.
    /// </summary>
    public bool Execute()
    {
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }
        MethodInfo method = FindMethod();
        if (method == null)
        {
            return false;
        }
        ParameterInfo[] infos = method.GetParameters();
        object[] args = null;
        if (infos.Length > 0)
        {
            Parameter[] pars = parameters;
            args = new object[infos.Length];
            for (int i = 0; i < infos.Length; i++)
            {
                args[i] = i < pars.Length ? pars[i].value : null;
            }
        }
        method.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
        return true;
    }

    /// <summary>Takes out of the list every delegate that calls the callback's method on its target.</summary>
    public static void Remove(List<EventDelegate> list, Callback callback)
    {
        list?.RemoveAll(del => del != null && del.mTarget == callback.Target as MonoBehaviour && del.mMethodName == callback.Method.Name);
    }

    /// <summary>
    /// Executes every valid delegate of the list in order. A delegate may change the list while
    /// it runs.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null && del.isValid)
            {
                del.Execute();
                if (i >= list.Count)
                {
                    break;
                }
                if (list[i] != del)
                {
                    continue;
                }
            }
            ++i;
        }
    }

    private MethodInfo FindMethod()
    {
        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
        {
            return null;
        }
        if (mMethod == null)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = mTarget.GetType(); type != null && mMethod == null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(flags))
                {
                    if (method.Name == mMethodName && (mMethod == null || method.GetParameters().Length < mMethod.GetParameters().Length))
                    {
                        mMethod = method;
                    }
                }
            }
        }
        return mMethod;
    }

    /// <summary>Same target and method name (or the same callback).</summary>
    public override bool Equals(object obj)
    {
        EventDelegate other = obj as EventDelegate;
        if (other == null)
        {
            return false;
        }
        if (mCachedCallback != null || other.mCachedCallback != null)
        {
            return Equals(mCachedCallback, other.mCachedCallback);
        }
        return mTarget == other.mTarget && string.Equals(mMethodName, other.mMethodName);
    }

    public override int GetHashCode()
    {
        return mMethodName != null ? mMethodName.GetHashCode() : 0;
    }
}
