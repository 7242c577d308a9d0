/*
 * Lays out a whole number as a row of digit images, and builds points along a curved arc between
 * two positions. ShowNumValue runs in three passes that share one trimmed copy of the image array:
 * pick which images hold digits, then set each digit's sprite and position, then place an optional
 * extra image beside the digits. A final pass shows only as many slots as the number has digits.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MyTool : MonoBehaviour
{
    public enum ImageStatus
    {
        Mid, Left, Right,LeftImage,RightImage
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }
    /// <summary>
    /// 获取贝塞尔曲线上的坐标
    /// </summary>
    public static Vector3[] GetCurve(Vector3 startPos, Vector3 endPos, float bend, int smooth, bool isDeasil)
    {
        Vector3 MidPos = (startPos + endPos) * 0.5f;//求得中间点
        Vector3 distance;
        if (isDeasil)
            distance = new Vector3((endPos - startPos).y, -(endPos - startPos).x, (endPos - startPos).z) * (1 - bend);
        else
            distance = new Vector3(-(endPos - startPos).y, (endPos - startPos).x, (endPos - startPos).z) * (1 - bend);
        // Example: start (0,0,0), end (2,0,0), bend 0, isDeasil true gives a centre of (1,-2,0).
        // The points then turn from (-1,2,0) to (1,2,0) around that centre.
        MidPos += distance;
        Vector3 startFromMid = startPos - MidPos;
        Vector3 endFromMid = endPos - MidPos;
        Vector3[] vectors = new Vector3[smooth];
        for (int i = 0; i < smooth; i++)
        {
            vectors[i] = Vector3.Slerp(startFromMid, endFromMid, (1.0f / (smooth - 1)) * i) + MidPos;
        }
        return vectors;
    }
    /// <summary>
    /// 显示数字
    /// </summary>
    /// <param name="imageStatus">数字布局方式（0为时间顺序排列，1为时间顺序从左向右，2为时间顺序从右往左）</param>
    /// <param name="image">数字预制体</param>
    /// <param name="sprite">数字图标</param>
    /// <param name="numImageWidth">数字图片占用宽度</param>
    /// <param name="imageWidth">预制体图片的整体宽度</param>
    /// <param name="value">要显示的数字</param>
    public static void ShowNumValue(ImageStatus imageStatus, Image[] image, Sprite[] sprite,float numImageWidth,float imageWidth,int value)
    {
        // LeftImage leaves out image[0] and RightImage leaves out the last image, so those extra
        // images are never given a digit sprite. Every other status uses the whole array.
        Image[] tempImage;
        switch (imageStatus)
        {            
            case ImageStatus.LeftImage:
                tempImage = new Image[image.Length - 1];
                for (int i = 0; i < tempImage.Length; i++)
                {
                    tempImage[i] = image[i + 1];
                }                
                break;
            case ImageStatus.RightImage:
                tempImage = new Image[image.Length - 1];
                for (int i = 0; i < tempImage.Length; i++)
                {
                    tempImage[i] = image[i];
                }
                
                break;
            default:
                tempImage = new Image[image.Length];
                for (int i = 0; i < tempImage.Length; i++)
                {
                    tempImage[i] = image[i];
                }                               
                break;
        }

        switch (imageStatus)
        {
            case ImageStatus.Left:
                for (int i = 0; i < value.ToString().Length; i++)
                {
                    // Each digit is read by arithmetic, and sprite must hold the ten digit sprites
                    // in order from 0 to 9. Example: for 472 at i=1, 472 % 100 is 72, and 72 / 10
                    // is 7.2, which truncates to 7. The number of digits comes from ToString, so
                    // the value is expected not to be negative.
                    tempImage[i].sprite = sprite[(int)(value % Mathf.Pow(10f, value.ToString().Length - i) / Mathf.Pow(10f, value.ToString().Length - 1 - i))];
                    // Digits step rightwards from the current x of the first slot.
                    tempImage[i].transform.localPosition = new Vector3(tempImage[0].transform.localPosition.x + i * numImageWidth, 0, 0);
                }
                break;
            case ImageStatus.Right:
                for (int i = 0; i < value.ToString().Length; i++)
                {
                    tempImage[i].sprite = sprite[(int)(value % Mathf.Pow(10f, value.ToString().Length - i) / Mathf.Pow(10f, value.ToString().Length - 1 - i))];
                    // Digits are aligned right, so the last digit stays at the last slot's current
                    // x.
                    tempImage[i].transform.localPosition = new Vector3(tempImage[tempImage.Length-1].transform.localPosition.x - (value.ToString().Length-1 -i) * numImageWidth, 0, 0);
                }
                break;
            default:
                for (int i = 0; i < value.ToString().Length; i++)
                {
                    tempImage[i].sprite = sprite[(int)(value % Mathf.Pow(10f, value.ToString().Length - i) / Mathf.Pow(10f, value.ToString().Length - 1 - i))];
                    // Digits are centred on 0. Three digits land at -1, 0 and +1 times
                    // numImageWidth.
                    tempImage[i].transform.localPosition = new Vector3((i-value.ToString().Length/2f+0.5f) * numImageWidth, 0, 0);
                }
                break;
        }
        switch (imageStatus)
        {
            case ImageStatus.LeftImage:
                // Centres the extra image and the digits as one group. Example: two digits 20 wide
                // and an image 40 wide place the image at -20 and the digits at 10 and 30, so the
                // group spans -40 to 40.
                image[0].transform.localPosition = new Vector3(imageWidth/2f -(imageWidth + value.ToString().Length * numImageWidth )/ 2f, 0, 0);
                for (int i = 0; i < value.ToString().Length; i++)
                {
                    tempImage[i].transform.localPosition += new Vector3(imageWidth/2f, 0, 0);
                }                
                break;
            case ImageStatus.RightImage:
                image[image.Length-1].transform.localPosition= new Vector3(- imageWidth / 2f+(imageWidth+value.ToString().Length * numImageWidth) / 2f, 0, 0);
                for (int i = 0; i < value.ToString().Length; i++)
                {
                    tempImage[i].transform.localPosition -= new Vector3(imageWidth/2f, 0, 0);
                }
                break;
            default:               
                break;
        }
        // The image array needs at least as many digit slots as the number has digits.
        for (int i = 0; i < tempImage.Length; i++)
        {
            if (i < value.ToString().Length)
            {
                tempImage[i].gameObject.SetActive(true);
            }
            else
            {
                tempImage[i].gameObject.SetActive(false);
            }
        }
    }
}
