/*
 * Wraps a native audio-interruption callback record, held behind a pointer, and reads its one flag
 * through a native getter. The public constructor allocates the native object and owns it. The
 * internal constructor adopts an existing pointer with the ownership the caller gives.
 */
using System;

#pragma warning disable 1591

public class AkAudioInterruptionCallbackInfo : IDisposable {
  private IntPtr swigCPtr;
  protected bool swigCMemOwn;

  internal AkAudioInterruptionCallbackInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = cPtr;
  }

  public AkAudioInterruptionCallbackInfo() : this(AkSoundEnginePINVOKE.CSharp_new_AkAudioInterruptionCallbackInfo(), true) {
  }

  /// <summary>
  /// A null wrapper maps to the zero pointer.
  /// </summary>
  internal static IntPtr getCPtr(AkAudioInterruptionCallbackInfo obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~AkAudioInterruptionCallbackInfo() {
    Dispose();
  }

  /// <summary>
  /// Native memory is freed only when this wrapper owns it, and the flag is cleared before the
  /// delete. The pointer is zeroed either way, so a second call, or the finalizer after an explicit
  /// Dispose, does nothing more.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          AkSoundEnginePINVOKE.CSharp_delete_AkAudioInterruptionCallbackInfo(swigCPtr);
        }
        swigCPtr = IntPtr.Zero;
      }
      GC.SuppressFinalize(this);
    }
  }

  public bool bEnterInterruption {
    get {
      bool ret = AkSoundEnginePINVOKE.CSharp_AkAudioInterruptionCallbackInfo_bEnterInterruption_get(swigCPtr);
      return ret;
    }
  }
}
