/*
 * Cycles a UI Text on the same object through WordsArray, showing the next entry every 1/Speed
 * seconds and wrapping to the first after the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class WordAnimation : MonoBehaviour													//创建类
{															
    public string[] WordsArray;			//需要的字符阵列（数组）
    public int Speed = 2;									//动画速度，每秒播放字符数
    Text _text;									//需要进行动画的Text组件
    int _index = 0;										//当前播放到阵列的位置
    float _timer = 0;										//计时器

    void Awake()											//初始化函数
    {
        _text = GetComponent<Text>();				//将Text组件设置到_text，方便操作
    }

    void Update()											//更新函数，
    {
        _timer += Time.deltaTime;								//计时器增加每帧时间
        // With Speed 2 each entry stays 0.5 seconds; resetting the timer to 0 drops any overshoot,
        // and Speed 0 gives an infinite interval, so the text never changes.
        if (_timer >= 1 / (float)Speed)									//当计时器大于每个字符显示的时间
        {
            _timer = 0;											//计时器归零
            // The wrap happens before the read, so WordsArray needs at least one entry; until the
            // first interval passes, the Text keeps its own content.
            if (_index >= WordsArray.Length)				//当显示字符超出阵列的长度
            {
                _index = 0;										//索引值归零
            }
            _text.text = WordsArray[_index];			//将显示内容设置到Text
            _index++;											//索引值增加
        }
    }
}
