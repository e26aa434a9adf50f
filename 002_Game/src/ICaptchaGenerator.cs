/*
 * Builds and stores hero-tile captchas. CharactersMatrixProvider draws random heroes with random
 * numbers, chooses an element and a parity among them, and returns the puzzle together with its
 * answer. CaptchaInMemoryRepository keeps server-side records in a static list shared by all its
 * instances, locked on every access. The Client and Server result classes each hold one part of a
 * CaptchaResult: either the question and puzzle, or the answer and creation time.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public interface ICaptchaGenerator
    {
        CaptchaResult GetCaptchaResult(GameDatabase gameDatabase, int matrixElements);
    }

    public interface ICaptchaRepository
    {
        void Add(ServerCaptchaResult captcha);
        void Remove(string id);
        void CleanUp();
        bool Validate(string id, List<KeyValuePair<string, int>> answer);
    }

    public struct Question
    {
        public Question(string element, string parity)
        {
            Element = element;
            Parity = parity;
        }
        public string Element { get; set; }
        public string Parity { get; set; }
    }

    public class BaseCaptchaResult
    {
        public string Id { get; set; }
    }

    public class CaptchaResult : BaseCaptchaResult
    {
        public Question Question { get; set; }
        public List<KeyValuePair<string, int>> Puzzle { get; set; }
        public List<KeyValuePair<string, int>> Answer { get; set; }
        public System.DateTime CreatedDate { get; set; }
    }

    public class ClientCaptchaResult : BaseCaptchaResult 
    {
        public Question Question { get; set; }
        public List<KeyValuePair<string, int>> Puzzle { get; set; }
    }

    public class ServerCaptchaResult : BaseCaptchaResult
    {
        public System.DateTime CreatedDate { get; set; }
        public List<KeyValuePair<string, int>> Answer { get; set; }
    }

    public class CharactersMatrixProvider : ICaptchaGenerator
    {
        public CaptchaResult GetCaptchaResult(GameDatabase gameDatabase, int matrixElements)
        {
            var puzzleHeroTileList = new List<KeyValuePair<string, int>>();
            var puzzleElementHeroEvenOrOdd = new Dictionary<int, int>();
            // Candidates are heroes that can be won in gacha, can be acquired and are not debug
            // heroes. matrixElements of them are drawn, each paired with a number from 1 to 8,
            // since Next's upper bound is exclusive. A tile's element is the second '_'-separated
            // part of its hero ID, and the grouping below collects these as distinct keys.
            var rand = new System.Random();

            // Pick heroes
            RandomValues(gameDatabase.Heroes.Where(h =>  h.CanBeWonInGacha && h.CanBeAcquired && !h.DebugHero)
                .ToDictionary(h => h.HeroID)).Take(matrixElements).ToList()
                .ForEach((e) =>
                    puzzleHeroTileList.Add(new KeyValuePair<string, int>(e.HeroID, rand.Next(1, 9))));
                    
            // Pick element
            Dictionary<string, string> elementsDictionary = puzzleHeroTileList.GroupBy(h => h.Key.Split('_')[1])
                .ToDictionary(d => d.Key, d => d.Key);
            // One element present among the tiles is chosen at random. If no tiles were drawn,
            // RandomValues indexes an empty list and throws.
            string element = RandomValues(elementsDictionary).Take(1).FirstOrDefault();

            // Pick even or odd
            puzzleHeroTileList.Where(h => h.Key.Split('_')[1] == element).ToList().ForEach(
                x =>
                {
                    // Keeps the first value of each parity among tiles of the chosen element, so a
                    // parity picked from this map always has at least one tile; for values 3, 6
                    // and 5 the map is {1: 3, 0: 6}.
                    if (!puzzleElementHeroEvenOrOdd.Keys.Contains(x.Value % 2))
                        puzzleElementHeroEvenOrOdd.Add(x.Value % 2, x.Value);
                });
            // Picking 6 from that example gives 0, so the question asks for even tiles.
            int evenOrOdd = RandomValues(puzzleElementHeroEvenOrOdd).Take(1).FirstOrDefault() % 2;
            var quest = new Question(string.Format("menu.common_element_{0}", element),
                evenOrOdd == 0 ? "events.captcha_even" : "events.captcha_odd");

            // The answer is every tile of the chosen element with the chosen parity; in the
            // example, only the tile with 6.
            var answer = puzzleHeroTileList.Where(h => h.Key.Split('_')[1] == element && h.Value % 2 == evenOrOdd)
                .Select((e) => new KeyValuePair<string, int>(e.Key, e.Value)).ToList();

            // CreatedDate is local time, which CleanUp compares against the current local time.
            var captcha = new CaptchaResult()
            {
                Id = System.Guid.NewGuid().ToString(),
                CreatedDate = System.DateTime.Now,
                Question = quest,
                Puzzle = puzzleHeroTileList,
                Answer = answer
            };

            return captcha;
        }

        /// <summary>
        /// Yields values forever, each drawn independently, so the same value can repeat, and
        /// callers must bound the sequence with Take. An empty dictionary throws on the first draw.
        /// </summary>
        private IEnumerable<TValue> RandomValues<TKey, TValue>(IDictionary<TKey, TValue> dict)
        {
            System.Random rand = new System.Random();
            List<TValue> values = dict.Values.ToList();
            int size = dict.Count;
            while (true)
            {
                yield return values[rand.Next(size)];
            }
        }
    }

    public class CaptchaInMemoryRepository : ICaptchaRepository
    {
        public void CleanUp()
        {
            // Removes records created more than one minute ago: a record from 90 seconds ago is
            // removed, one from 30 seconds ago stays.
            lock (CaptchaList)
            {
                var toRemove =
                    CaptchaList.Where(c => (System.DateTimeOffset)c.CreatedDate < System.DateTimeOffset.Now.AddMinutes(1 * -1)).ToList();
                // Matches are copied with ToList first, so the list is not changed while Where is
                // enumerating it.
                for (int i = 0; i < toRemove.Count; ++i)
                {
                    CaptchaList.Remove(toRemove[i]);
                }
            }
        }

        public void Add(ServerCaptchaResult captcha)
        {
            lock (CaptchaList)
            {
                CaptchaList.Add(captcha);
            }
        }

        public void Remove(string id)
        {
            lock (CaptchaList)
            {
                // An unknown id leaves the list unchanged.
                var result = CaptchaList.SingleOrDefault(c => c.Id == id);
                if (result != null)
                {
                    CaptchaList.Remove(result);
                }
            }
        }

        public bool Validate(string id, List<KeyValuePair<string, int>> answer)
        {
            lock (CaptchaList)
            {
                // Matches when the id is found, both answers have the same count, and every stored
                // pair of hero ID and number appears in the submission.
                var r = CaptchaList.SingleOrDefault(c => c.Id == id && c.Answer.Count == answer.Count &&
                                                         !c.Answer.Except(answer).Any());
                return r != null;
            }
        }

        // Private implementation
        static private List<ServerCaptchaResult> CaptchaList { get; }=new List<ServerCaptchaResult>();
    }
}
