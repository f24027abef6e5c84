/// <summary>
/// Delegate shapes for callbacks: void ones taking zero to three arguments, Callback2 ones
/// returning K, and CanPopCallback returning a bool.
/// </summary>
public delegate void Callback ();
public delegate K Callback2<K>();
public delegate K Callback2<K,T>( T arg1 );
public delegate void Callback<T>( T arg1 );
public delegate void Callback<T, U>( T arg1, U arg2 );
public delegate void Callback<T, U, V>( T arg1, U arg2, V arg3);
public delegate bool CanPopCallback();
