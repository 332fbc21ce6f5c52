/*
 * Shows a pulsing word sprite (one of three, picked by WordType) near one seat's edge of the
 * screen, then removes it. The static Show creates an instance and calls ShowPengWord, which puts
 * the prefab under the camera's Anchor at half scale. The caller must then call myUpdate every
 * frame, passing the list that holds this instance. Every 0.15 s myUpdate takes one of six steps:
 * zoom scales by 1.5 or by its inverse, then changeState picks the next direction. About 0.3 s
 * after the last step the object is destroyed and the instance is removed from the list.
 */
using UnityEngine;
using System.Collections.Generic;
using Eldeto.Game.MaJiang.Base;

namespace Eldeto.Game
{
    public class Peng
    {

        GameObject PengObj;
        float temp_width;
        float temp_height;

        /// <summary>
        /// Number of zoom steps taken so far, from 0 to 6; reset by ShowPengWord.
        /// </summary>
        int count = 0;

        /// <summary>
        /// Seconds since the last zoom step, or since ShowPengWord on the first step.
        /// </summary>
        float durationTime = 0;

        float ratio_In = 1.5f;

        bool isZoomIn = true;

        float intervalTime = 0.15f;

        public Peng() { }

        private void changeState()
        {
            if (isZoomIn)
            {
                // The direction depends on the step just taken. Steps 1, 2, 4 and 6 zoom in and
                // steps 3 and 5 zoom out, so from the 0.5 start the scale goes 0.75, 1.125, 0.75,
                // 1.125, 0.75, 1.125.
                isZoomIn = (count == 2 || count == 4) ? false : true;
            }
            else
            {
                isZoomIn = true;
            }
        }

        private void showIt()
        {
            // Zooms first and only then picks a direction, so changeState's decision applies to
            // the next step.
            zoom();
            changeState();
        }

        void OnGUI()
        {
           
        }


        void zoom()
        {
            if (PengObj != null)
            {
                // Scales from the current size, so each step builds on all earlier ones.
                temp_width = PengObj.transform.localScale.x;
                temp_height = PengObj.transform.localScale.y;

                if (isZoomIn)
                {
                    PengObj.transform.localScale = new Vector3(temp_width * ratio_In, temp_height * ratio_In, 0);
                }
                else
                {
                    PengObj.transform.localScale = new Vector3(temp_width / ratio_In, temp_height / ratio_In, 0);
                }
            }
        }

        void zoomIn()
        {
            if (PengObj != null)
            {
                temp_width = PengObj.transform.localScale.x;
                temp_height = PengObj.transform.localScale.y;

                PengObj.transform.localScale = new Vector3(temp_width * ratio_In, temp_height * ratio_In, 0);
            }
        }

        void zoomOut()
        {
            if (PengObj != null)
            {
                temp_width = PengObj.transform.localScale.x;
                temp_height = PengObj.transform.localScale.y;

                PengObj.transform.localScale = new Vector3(temp_width / ratio_In, temp_height / ratio_In, 0);
            }
        }

        public void ShowPengWord(WordType type, SitDirection direct)
        {
            // An instance shows only one word; further calls do nothing while the object exists.
            if (PengObj != null) return;
            Orientation direction = GamingData.translateTheDir(direct);
            durationTime = 0;
            count = 0;

            GameObject prefab = Resources.Load("Prefabs/PengWord") as GameObject;
            PengObj = MonoBehaviour.Instantiate(prefab) as GameObject;
            PengObj.transform.parent = UICamera.mainCamera.transform.Find("Anchor");

            UISprite mSprite = PengObj.transform.Find("SpritePeng").gameObject.GetComponent<UISprite>();

            switch (type)
            {
                case WordType.Peng: mSprite.spriteName = "peng_a"; break;
                case WordType.Gang: mSprite.spriteName = "gang_a"; break;
                case WordType.Hu: mSprite.spriteName = "hu_a"; break;
            }

            mSprite.MakePixelPerfect();

            PengObj.transform.localScale = new Vector3(1f, 1f, 1f);

            float right = 427;
            float left = 240;
            float z = -201;

            switch (direction)
            {
                case Orientation.Right:
                    // Right and Left sit near the ±427 horizontal edges, and Self and Against near
                    // the ±240 vertical ones, each inset by half the sprite size plus 20. For
                    // example, a 100-wide sprite on the right gets x = 427 − 50 − 20 = 357.
                    PengObj.transform.localPosition = new Vector3(right - mSprite.transform.localScale.x / 2 - 20, 0, z);
                    break;
                case Orientation.Self:
                    PengObj.transform.localPosition = new Vector3(0, -(left - mSprite.transform.localScale.y / 2 - 20) , z);
                    break;
                case Orientation.Left:
                    PengObj.transform.localPosition = new Vector3(-(right - mSprite.transform.localScale.x / 2 - 20), 0, z);
                    break;
                case Orientation.Against:
                    PengObj.transform.localPosition = new Vector3(0, left - mSprite.transform.localScale.y / 2 - 20, z);
                    break;
            }

            //set it
            if (PengObj != null)
            {
                temp_width = PengObj.transform.localScale.x;
                temp_height = PengObj.transform.localScale.y;

                // Halves the 1×1 scale set above, giving the 0.5 starting size that the zoom steps
                // work from.
                PengObj.transform.localScale = new Vector3(temp_width * 0.5f, temp_height * 0.5f, 0);
            }
        }


        public void myUpdate(List<Peng> list, Peng peng)
        {
            durationTime += Time.deltaTime;

            // count < 6 caps the pulse at six steps. After that the else branch waits until
            // durationTime passes twice the interval, 0.3 s.
            if (durationTime > intervalTime && count < 6)
            {
                count++;
                durationTime = 0;
                showIt();
            }
            else
            {
                if (durationTime > (intervalTime * 2))
                {
                    MonoBehaviour.Destroy(PengObj);
                    list.Remove(peng);
                    peng = null;
                }
            }
        }

        /// <summary>
        /// Creates an instance and shows its word right away; the caller keeps it and drives it
        /// through myUpdate.
        /// </summary>
        public static Peng Show(WordType type, SitDirection direct)
        {
            Peng obj = new Peng();
            obj.ShowPengWord(type,direct);
            return obj;
        }

      

    }
}
