/*
 * Wraps a second native pool object behind a pointer, with a static Get that returns an integer
 * from the native side without any instance. The public constructor allocates and owns the native
 * object.
 */
using System;

#pragma warning disable 1591

public class _ArrayPoolLEngineDefault : IDisposable {
  private IntPtr swigCPtr;
  protected bool swigCMemOwn;

  internal _ArrayPoolLEngineDefault(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = cPtr;
  }

  public _ArrayPoolLEngineDefault() : this(AkSoundEnginePINVOKE.CSharp_new__ArrayPoolLEngineDefault(), true) {
  }

  /// <summary>
  /// A null wrapper maps to the zero pointer.
  /// </summary>
  internal static IntPtr getCPtr(_ArrayPoolLEngineDefault obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~_ArrayPoolLEngineDefault() {
    Dispose();
  }

  /// <summary>
  /// Ownership is cleared before the native delete, and the pointer is zeroed afterwards. A later
  /// Dispose or the finalizer therefore finds nothing to free.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          AkSoundEnginePINVOKE.CSharp_delete__ArrayPoolLEngineDefault(swigCPtr);
        }
        swigCPtr = IntPtr.Zero;
      }
      GC.SuppressFinalize(this);
    }
  }

  public static int Get() {
    int ret = AkSoundEnginePINVOKE.CSharp__ArrayPoolLEngineDefault_Get();
    return ret;
  }
}
