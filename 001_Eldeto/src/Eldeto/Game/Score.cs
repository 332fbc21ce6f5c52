/*
 * Builds a floating score from a sign sprite and digit sprites, places it beside a seat, and
 * animates it with NGUI position tweens and alpha fades. ShowAllScores creates one Score per seat
 * found in a table of score strings and adds each to the caller's list. ShowScore instantiates the
 * prefab, lays out the glyphs through FillScore and getNumbers, positions the group and starts the
 * first rise. The caller must then call myUpdate every frame with that list and the instance:
 * myUpdate drives the timeline, and hideScore needs the list it caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Eldeto.Game.MaJiang.Base;

namespace Eldeto.Game
{
    /// <summary>
    /// Floating score. It rises 30 units in 0.6 s, starts fading after 0.8 s, then rises 120 more
    /// in 0.8 s and removes itself (hideScore, called from myUpdate).
    /// </summary>
    public class Score
    {
        /// <summary>
        /// Height of the first rise, started in ShowScore.
        /// </summary>
        private const float trans_dis1 = 30f;

        /// <summary>
        /// Height of the second rise started by myUpdate. It is also subtracted from the Against
        /// seat's starting y.
        /// </summary>
        private const float trans_dis2 = 120f;

        /// <summary>
        /// True from a successful ShowScore until hideScore; myUpdate advances nothing while it is
        /// false.
        /// </summary>
        private bool start = false;

        /// <summary>
        /// Set together with start. myUpdate clears it when it launches the second rise, and only
        /// then can the hideScore branch run.
        /// </summary>
        private bool transSecBegin = false;

        /// <summary>
        /// Seconds since ShowScore, counted only while start is true.
        /// </summary>
        private float durationTime = 0;

        GameObject Obj;

        /// <summary>
        /// Sign sprite at index 0, then one digit sprite per following character; myUpdate fades
        /// them all together.
        /// </summary>
        UISprite[] numberSprites;

        /// <summary>
        /// Half the sign sprite's width, set by FillScore and used by ShowScore to shift the group
        /// sideways.
        /// </summary>
        float deltaPos = 0;

        /// <summary>
        /// List and instance captured on the first myUpdate call, so hideScore can remove this
        /// Score from the list.
        /// </summary>
        List<Score> scoreList;

        Score theScore;

        public Score() { }

        public void ShowScore(string score, SitDirection direct)
        {
            GameObject prefab = Resources.Load("Prefabs/score") as GameObject;
            Obj = MonoBehaviour.Instantiate(prefab) as GameObject;
            if (Obj != null)
            {
                Orientation direction = GamingData.translateTheDir(direct);
                Obj.transform.parent = UICamera.mainCamera.transform.Find("Anchor");
                Obj.transform.localScale = prefab.transform.localScale;

                // FillScore returns the total width and the sign's height; the integer halves
                // below drive placement.
                float[] position = FillScore(score, Obj);



                int whith = ((int)position[0] / 2);
                int height = ((int)position[1] / 2);

                int right = 427;
                int left = 240;
                // The sign sits at local x 0 with the digits to its right, so the group is shifted
                // left by whith − deltaPos. Example: a 20-wide sign and two 20-wide digits give
                // width 20 + 25 + 25 = 70, whith 35, deltaPos 10, deltaOfX 25. The Right seat then
                // gets x = 427 − 35 − 20 − 25 = 347.
                float deltaOfX = whith - deltaPos;

                switch (direction)
                {
                    case Orientation.Right:
                        Obj.transform.localPosition = new Vector3(right - whith - 20 - deltaOfX, -height * 2, -200);
                        break;
                    case Orientation.Left:
                        Obj.transform.localPosition = new Vector3(-(right - whith - 20) - deltaOfX, -height * 2, -200);
                        break;
                    case Orientation.Self:
                        // Self and Against shift by −whith / 2 in integer arithmetic (−35 / 2 =
                        // −17) and sit 2·height in from the ±240 edge.
                        Obj.transform.localPosition = new Vector3(-whith / 2, -(left - height * 2), -200);
                        break;
                    case Orientation.Against:
                        Obj.transform.localPosition = new Vector3(-whith / 2, (left - height * 2 - trans_dis2), -200);
                        break;
                }

                // Neither rise has a callback: myUpdate calls hideScore once the second rise, which
                // it starts, is over.
                transformPos(Obj, trans_dis1, 0.6f, 0, null);

                start = true;
                transSecBegin = true;
            }
        }

        public static void transformPos(GameObject scoreObj, float dis, float duration, float delay, string method)
        {
            // Does nothing when given a null object.
            if (scoreObj == null) return;

            float posX = scoreObj.transform.localPosition.x;
            // Moves only along y, by dis, keeping x and z.
            float posY = scoreObj.transform.localPosition.y + dis; 
            float posZ = scoreObj.transform.localPosition.z; 

            TweenPosition tween = UITweener.Begin<TweenPosition>(scoreObj, duration);

            // Starting from the current localPosition means the second rise continues from
            // wherever the first one stopped.
            tween.from = scoreObj.transform.localPosition;

            tween.to = new Vector3(posX, posY, posZ);
            // Both calls in this class pass null as the method name.
            tween.callWhenFinished = method;
            tween.delay = delay;
            tween.eventReceiver = UICamera.mainCamera.transform.Find("Anchor").Find("PanelRoot").gameObject;
        }

        public float[] FillScore(string score, GameObject scoreObj)
        {
            // Index 0 accumulates the total width; index 1 holds the sign's height.
            float[] positon = new float[2];

            UIAtlas atlas = Resources.Load("Atlases/PengAnim Atlas/PengAnim Atlas", typeof(UIAtlas)) as UIAtlas;

            // The sign sprite goes on a fresh GameObject, which is reparented under scoreObj
            // below.
            GameObject temp = new GameObject();
            temp.transform.localScale = scoreObj.transform.localScale;
            UISprite sign = temp.AddComponent<UISprite>();
            if (sign == null)
            {
                Debug.Log("UISprite sign is null, please check");
                return null;
            }

            string[] numbers = getNumbers(score);
            numberSprites = new UISprite[numbers.Length];

            sign.atlas = atlas;
            bool isAdd = false;
            // The first character is always taken as the sign. Only '+' or '-' gives it a sprite
            // name. Any other first character leaves the sign unnamed, and the digits then use the
            // '.1' set just as for '-'.
            if (numbers[0].Equals("+"))
            {
                sign.spriteName = "add";
                isAdd = true;
            }
            else if (numbers[0].Equals("-"))
            {
                sign.spriteName = "reduce";
                isAdd = false;
            }

            sign.transform.parent = scoreObj.transform;
            sign.transform.localPosition = new Vector3(0, 0, 0);

            sign.MakePixelPerfect();
            numberSprites[0] = sign;
            deltaPos = sign.transform.localScale.x / 2;

            positon[0] = sign.transform.localScale.x;
            positon[1] = sign.transform.localScale.y;

            float interval = 5;
            // Digit centres are measured from the sign's centre at x 0. The first digit adds its
            // own half width plus 5 on top of the sign's half width plus 5, which leaves a 10-unit
            // gap after the sign. Each later digit adds half of both neighbours plus 5. With a
            // 20-wide sign and 20-wide digits, the first digit sits at 10 + 5 + 10 + 5 = 30 and
            // the second at 30 + 20 + 5 = 55.
            float deltaX = sign.transform.localScale.x / 2 + interval;
            UISprite last = null;
            for (int i = 1; i < numbers.Length; i++)
            {
                GameObject temp1 = new GameObject();

                UISprite number = temp1.AddComponent<UISprite>();
                number.atlas = atlas;

                if (isAdd)
                {
                    // Every character after the sign must be a decimal digit, or int.Parse throws.
                    switch (int.Parse(numbers[i]))
                    {
                        case 0:
                            number.spriteName = "0";
                            break;
                        case 1:
                            number.spriteName = "1";
                            break;
                        case 2:
                            number.spriteName = "2";
                            break;
                        case 3:
                            number.spriteName = "3";
                            break;
                        case 4:
                            number.spriteName = "4";
                            break;
                        case 5:
                            number.spriteName = "5";
                            break;
                        case 6:
                            number.spriteName = "6";
                            break;
                        case 7:
                            number.spriteName = "7";
                            break;
                        case 8:
                            number.spriteName = "8";
                            break;
                        case 9:
                            number.spriteName = "9";
                            break;
                    }
                }
                else
                {
                    // When the sign is not '+', each digit uses the sprite of the same name with a
                    // '.1' suffix.
                    switch (int.Parse(numbers[i]))
                    {
                        case 0:
                            number.spriteName = "0.1";
                            break;
                        case 1:
                            number.spriteName = "1.1";
                            break;
                        case 2:
                            number.spriteName = "2.1";
                            break;
                        case 3:
                            number.spriteName = "3.1";
                            break;
                        case 4:
                            number.spriteName = "4.1";
                            break;
                        case 5:
                            number.spriteName = "5.1";
                            break;
                        case 6:
                            number.spriteName = "6.1";
                            break;
                        case 7:
                            number.spriteName = "7.1";
                            break;
                        case 8:
                            number.spriteName = "8.1";
                            break;
                        case 9:
                            number.spriteName = "9.1";
                            break;
                    }
                }


                number.transform.parent = sign.transform.parent;
                // Digits start from the sign's scale before MakePixelPerfect resizes them to their
                // own sprite.
                number.transform.localScale = sign.transform.localScale;

                number.MakePixelPerfect();

                if (last != null)
                {
                    deltaX += ((number.transform.localScale.x + last.transform.localScale.x) / 2 + interval);
                }
                else
                {
                    deltaX += ((number.transform.localScale.x) / 2 + interval);
                }

                #region
                number.transform.localPosition = new Vector3(deltaX, sign.transform.localPosition.y, 0);
                number.MakePixelPerfect();
                #endregion

                last = number;

                // Total width counts the sign plus each digit and one 5-unit gap per digit.
                positon[0] += (number.transform.localScale.x + interval);

                numberSprites[i] = number;
            }

            return positon;
        }

        private static string[] getNumbers(string score)
        {
            // Splits the score into one-character strings; the tail taken at the last index is
            // also a single character. For example, '+12' becomes '+', '1', '2'. An empty score
            // gives an empty array.
            string str = score;
            int length = str.Length;
            string[] numbers = new string[length];
            for (int i = 0; i < length; i++)
            {
                if (i < length - 1)
                {
                    numbers[i] = str.Substring(i, 1);
                }
                else
                {
                    numbers[i] = str.Substring(i);
                }
            }

         return numbers;
        }

        private void hideScore()
        {
            Debug.Log("----hideScore--");
            // Runs only from myUpdate, which has already cached scoreList and theScore.
            start = false;
            durationTime = 0;
            deltaPos = 0;
            GameObject.Destroy(Obj);
            scoreList.Remove(theScore);
            theScore = null;
        }

        public void myUpdate(List<Score> list, Score score)
        {
            // Caches the caller's list and instance once; later calls keep that first pair.
            if (scoreList == null && theScore == null)
            {
                scoreList = list;
                theScore = score;
            }

            if (start)
            {
                durationTime += Time.deltaTime;

                // All thresholds count from ShowScore. Fading and the second rise begin on the
                // first frame past 0.8 s, and hideScore runs on the first frame past 1.6 s.
                if (durationTime > 0.8f)
                {
                    foreach (UISprite number in numberSprites)
                    {
                        if (number != null)
                        {
                            // Fades out over the 0.8 s of the second rise, whatever the frame rate.
                            number.alpha -= Time.deltaTime / 0.8f;
                            number.MakePixelPerfect();
                        }
                    }
                }

                // transSecBegin lets this branch fire only once. The else-if can only be reached
                // afterwards, because it needs transSecBegin to be false.
                if (durationTime > 0.8f && transSecBegin)
                {

                    transSecBegin = false;
                    transformPos(Obj, trans_dis2, 0.8f, 0, null);
                }
                else if (!transSecBegin && durationTime > 0.8f + 0.8f)
                {
                    hideScore();
                }
            }
        }

        public static void ShowAllScores(Hashtable tableScore, List<Score> list)
        {
            if (tableScore == null)
                return;

            // Logs every entry, including keys that are not seats, before any score is shown.
            IDictionaryEnumerator myEnumerator = tableScore.GetEnumerator();

            while (myEnumerator.MoveNext())
                DebugManager.Log("ShowAllScores" + myEnumerator.Key + "  " + myEnumerator.Value);

            // Each seat present gets its own Score, added in the order North, East, West, South.
            // Keys must be SitDirection values, and each value must be a string or the cast
            // throws.
            if (tableScore.ContainsKey(SitDirection.North))
            {
                Score score = new Score();
                score.ShowScore((string)tableScore[SitDirection.North], SitDirection.North);
                list.Add(score);
            }

            if (tableScore.ContainsKey(SitDirection.East))
            {
                Score score = new Score();
                score.ShowScore((string)tableScore[SitDirection.East], SitDirection.East);
                list.Add(score);
            }

            if (tableScore.ContainsKey(SitDirection.West))
            {
                Score score = new Score();
                score.ShowScore((string)tableScore[SitDirection.West], SitDirection.West);
                list.Add(score);
            }

            if (tableScore.ContainsKey(SitDirection.South))
            {
                Score score = new Score();
                score.ShowScore((string)tableScore[SitDirection.South], SitDirection.South);
                list.Add(score);
            }
        }


    }
}
