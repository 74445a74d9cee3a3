using System;

namespace Common
{
    /// <summary>
    ///     Generic class intended to prevent having to create several event argument classes that only differ
    ///     in the type of their members, or having its constructor take a different amount of arguments. As its constructor
    ///     provides simple parameter overloading based on amount of passed parameters, the reader of the code should always be careful
    ///     of the specific type/order and amount of arguments that are passed in at instantiation.
    /// </summary>
    /// <typeparam name="T">The type of the first passed in object</typeparam>
    /// <typeparam name="U">The (optional) type of the second passed in object</typeparam>
    public class EventArgsGeneric<T, U> : EventArgs
    {
        // Argument constructors

        public EventArgsGeneric(T someFirstObject, U someSecondObject)
        {
            Object1 = someFirstObject;
            Object2 = someSecondObject;
        }

        // Properties

        public T Object1 { get; private set; }
        /// <summary>
        /// Object2 is set only through the constructor, like Object1.
        /// </summary>
        public U Object2 { get; private set; }
    }

    /// <summary>
    /// Single-value variant for events that carry one object.
    /// </summary>
    public class EventArgsGeneric<T> : EventArgs
    {
        // Argument constructors

        public EventArgsGeneric(T _SomeObject)
        {
            Object1 = _SomeObject;
        }

        // Properties

        public T Object1 { get; private set; }
    }

    /// <summary>
    ///     See EventArgsGeneric(T,U)
    /// </summary>
    /// <typeparam name="T1">The first type parameter</typeparam>
    /// <typeparam name="T2">The second type parameter</typeparam>
    /// <typeparam name="T3">The third type parameter</typeparam>
    public class EventArgsGeneric<T1, T2, T3> : EventArgs
    {
        // Argument constructors
        public EventArgsGeneric(T1 object1, T2 object2, T3 object3)
        {
            // The constructor order fixes which argument ends up in which property.
            Object1 = object1;
            Object2 = object2;
            Object3 = object3;
        }

        // Properties

        public T1 Object1 { get; private set; }
        public T2 Object2 { get; private set; }
        public T3 Object3 { get; private set; }
    }

    /// <summary>
    ///     See EventArgsGeneric(T,U)
    /// </summary>
    /// <typeparam name="T1">The first type parameter</typeparam>
    /// <typeparam name="T2">The second type parameter</typeparam>
    /// <typeparam name="T3">The third type parameter</typeparam>
    /// <typeparam name="T4">The fourth type parameter</typeparam>
    public class EventArgsGeneric<T1, T2, T3, T4> : EventArgs
    {
        // Argument constructors
        public EventArgsGeneric(T1 object1, T2 object2, T3 object3, T4 object4)
        {
            // Values are assigned in parameter order; callers have to keep types and order
            // aligned.
            Object1 = object1;
            Object2 = object2;
            Object3 = object3;
            Object4 = object4;
        }

        // Properties

        public T1 Object1 { get; private set; }
        public T2 Object2 { get; private set; }
        public T3 Object3 { get; private set; }
        public T4 Object4 { get; private set; }
    }
}
