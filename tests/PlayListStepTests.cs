/*
 * Tests of where the player's play list goes next.
 */
using Kies.Common.MediaPlay;
using Kies.Interface.Multimedia.MediaPlay;
using Xunit;

namespace Kies.Tests
{
    // The play list's next and previous items, as MediaPlayManager gives them to the player.
    public class PlayListStepTests
    {
        /// <summary>
        /// The constructor is given null for both arguments, and the index methods under test work
        /// without them.
        /// </summary>
        private readonly MediaPlayManager _manager = new MediaPlayManager(null, null);

        [Fact]
        public void InOrderTheListStepsOneItemEachWay()
        {
            // Item 1 of 3 moves to 2 going forward and to 0 going back.
            Assert.Equal(2, _manager.NextIndex(1, 3, RepeatTypeEnum.None, PlayOrderTypeEnum.Sequential));
            Assert.Equal(0, _manager.PrevIndex(1, 3, RepeatTypeEnum.None));
        }

        [Fact]
        public void OnlyARepeatedListGoesRoundItsEnds()
        {
            // Repeating one song does not wrap the list: moving forward from the last item gives
            // -1, as does moving back from the first without repeat.
            Assert.Equal(-1, _manager.NextIndex(2, 3, RepeatTypeEnum.OneSong, PlayOrderTypeEnum.Sequential));
            Assert.Equal(-1, _manager.PrevIndex(0, 3, RepeatTypeEnum.None));
            // With All, the list wraps: 2 goes to 0, and 0 goes back to 2.
            Assert.Equal(0, _manager.NextIndex(2, 3, RepeatTypeEnum.All, PlayOrderTypeEnum.Sequential));
            Assert.Equal(2, _manager.PrevIndex(0, 3, RepeatTypeEnum.All));
        }

        [Fact]
        public void AShuffledListGoesOnPastItsLastItem()
        {
            // In shuffle order, moving on from the last item still gives an index in range, while
            // a list of one item gives -1.
            Assert.InRange(_manager.NextIndex(2, 3, RepeatTypeEnum.None, PlayOrderTypeEnum.Suffle), 0, 2);
            Assert.Equal(-1, _manager.NextIndex(0, 1, RepeatTypeEnum.None, PlayOrderTypeEnum.Suffle));
        }
    }
}
