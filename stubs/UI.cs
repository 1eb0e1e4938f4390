// A stand-in for the Unity UI, events, TextMesh Pro, jobs and collections members that the game calls; it is not Unity.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
    }
}

namespace UnityEngine.Events
{
    // A call saved with the event, as the inspector would set it: a method of a target, with an
    // optional object or number argument.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public Object objectArgument;
        public int intArgument;
    }

    [Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// Invoke runs only these saved calls; this stub has no AddListener or RemoveListener for
        /// runtime listeners, which Unity's UnityEvent offers.
        /// </summary>
        [SerializeField] List<PersistentCall> calls = new List<PersistentCall>();

        public void AddPersistentListener(Object target, string methodName, Object objectArgument = null, int intArgument = 0)
        {
            calls.Add(new PersistentCall { target = target, methodName = methodName, objectArgument = objectArgument, intArgument = intArgument });
        }

        public void Invoke()
        {
            foreach (PersistentCall call in calls.ToArray())
            {
                MethodInfo method = call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                ParameterInfo[] parameters = method.GetParameters();
                object[] arguments = parameters.Length == 0 ? null : new object[] { parameters[0].ParameterType == typeof(int) ? call.intArgument : call.objectArgument };
                method.Invoke(method.IsStatic ? null : call.target, arguments);
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace Unity.Jobs
{
    public struct JobHandle { }
}

namespace Unity.Collections
{
    public struct NativeArray<T> where T : struct { }
}

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
        };

        // Unity's rules: fields only, public or [SerializeField]; a class with no parameterless
        // constructor is made uninitialised before it is filled.
        static void FieldsOnly(System.Text.Json.Serialization.Metadata.JsonTypeInfo info)
        {
            if (info.Kind != System.Text.Json.Serialization.Metadata.JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                if (!(info.Properties[i].AttributeProvider is FieldInfo)) info.Properties.RemoveAt(i);
            }
            foreach (FieldInfo f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (!f.IsDefined(typeof(SerializeField))) continue;
                var property = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                property.Get = f.GetValue;
                property.Set = f.SetValue;
                info.Properties.Add(property);
            }
            if (info.CreateObject == null && !info.Type.IsValueType)
            {
                Type type = info.Type;
                info.CreateObject = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        public static string ToJson(object obj) => System.Text.Json.JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => System.Text.Json.JsonSerializer.Deserialize<T>(json, options);
    }
}
