/*
 * Checks the audio layer: music state lines appear only when the state changes between menu and
 * run, and the native struct wrappers can be created, read and disposed, in one case twice.
 */
using Xunit;

namespace BusGame.Tests
{
    public class SoundTests
    {
        [Fact]
        public void MenuAndRunSetTheMusicStateOnlyWhenItChanges()
        {
            using var play = new Play();
            Assert.Contains("Wwise: SetState Music = Main_Menu", play.Log);
            play.Game.Click("StoreButton");
            play.Game.Click("ExitButton");
            play.Game.Wait(0.2f);
            // A trip to the store and back must not set Main_Menu again, so exactly one match
            // remains; returning from a run sets it a second time.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(play.Log, "SetState Music = Main_Menu"));
            play.Start();
            Assert.Contains("Wwise: SetState Music = background", play.Log);
            Assert.Contains("Wwise: PostTrigger Bus_Rev on Bus", play.Log);
            play.BackToMenu();
            Assert.Contains("Wwise: PostTrigger Bus_SlowingDown on Bus", play.Log);
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(play.Log, "SetState Music = Main_Menu").Count);
        }

        [Fact]
        public void SwigWrappersMakeReadAndFreeTheirNativeStructs()
        {
            // The two pool defaults are expected to read 1 and 2; disposing the interruption info
            // twice must not throw, and its field still reads false.
            Assert.Equal(1, _ArrayPoolDefault.Get());
            Assert.Equal(2, _ArrayPoolLEngineDefault.Get());
            using (new _ArrayPoolDefault()) { }
            using (new _ArrayPoolLEngineDefault()) { }
            var interruption = new AkAudioInterruptionCallbackInfo();
            Assert.False(interruption.bEnterInterruption);
            interruption.Dispose();
            interruption.Dispose();
            Assert.False(interruption.bEnterInterruption);
            using var change = new AkAudioSourceChangeCallbackInfo();
            Assert.False(change.bOtherAudioPlaying);
        }
    }
}
