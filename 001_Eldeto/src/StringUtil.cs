/*
 * Small string helpers: re-encoding through the platform default encoding, random passwords from a
 * cryptographic generator, counting CJK ideographs, and fitting text into a fixed display width
 * where characters above code 255 take two columns.
 */
using UnityEngine;
using System.Collections.Generic;


public class StringUtil
 {

	private static readonly System.Security.Cryptography.RNGCryptoServiceProvider secureRandom = new System.Security.Cryptography.RNGCryptoServiceProvider();

	public static string unicodeToUTF8(string str) {
		// GetBytes replaces characters the default encoding cannot represent, so the result may
		// differ from the input.
		System.Text.Encoding defaultEncoding = System.Text.Encoding.Default;
		System.Text.Encoding utf8Encoding = System.Text.Encoding.GetEncoding("utf-8");

		byte[] bytes= defaultEncoding.GetBytes (str);

		byte[] utf8Bytes = System.Text.Encoding.Convert (defaultEncoding,utf8Encoding, bytes);


		return utf8Encoding.GetString(utf8Bytes);  

	}

	public static string getRandomPassword ()
   {
		System.Text.StringBuilder str = new System.Text.StringBuilder();
		// The length is 6 to 9, and each character is a digit or a lowercase letter with even
		// odds.
		int pwdLength = 6 + nextSecureInt(4);
		for (int i = 0; i < pwdLength; i++) {
			int next = nextSecureInt(int.MaxValue);
			char nextChar;
			if (next % 2 == 0) {
				nextChar = (char)('0' + nextSecureInt(10));
			} else {
				nextChar = (char)('a' + nextSecureInt(26));
			}
			
			str.Append(nextChar.ToString());
		} 
      		return str.ToString();
   } 

	private static int nextSecureInt(int max)
	{
		byte[] bytes = new byte[4];
		lock (secureRandom)
		{
			secureRandom.GetBytes(bytes);
		}
		// Reads four random bytes as an unsigned value and reduces it modulo max, giving 0..max-1;
		// max must be positive.
		return (int)(System.BitConverter.ToUInt32(bytes, 0) % (uint)max);
	}

    //获取str 中的汉字数量
    public static int getChineseNumber(string str)
    {

        string temp = string.Copy(str);
        int chinese_count = 0;
        //需要匹配的字符串
        string tex_reg = @"(^[\u4e00-\u9fa5]$)";

        int length = temp.Length;
        //装载temp截取出来的每一个字符
        List<string> list = new List<string>();
        for (int i = 0; i < length; i++)
        {
            //取字符串的第1个字符,然后修改temp的值，去掉刚刚取出来的字符
            list.Add(temp.Substring(0, 1));
            temp = temp.Substring(1);
            DebugManager.Log("list ss " + list[i]);
        }

        // Counts single characters in the range U+4E00..U+9FA5; an empty string gives 0.
        for (int i = 0; i < length; i++)
        {

            //范围在（0x4e00～0x9fa5）内都显示为汉字，可以修改提取的范围取到想要的字符。
            if (System.Text.RegularExpressions.Regex.IsMatch(list[i], tex_reg) == true)
            {
                chinese_count++;
            }
            
        }

        return chinese_count;
    }

	public static string getFixLengthString(int length , string input)
	{
		input = getFixTrimString(length , input) ;
		int realLength = getRealLength(input) ;
		int strLength = input.Length ;

		input += "                                 " ;

		// Pads with spaces, then keeps enough characters to fill length columns. For length 5 and
		// "ab中", the width is 4 against 3 characters, so 4 characters are kept: "ab中 ".
		return input.Substring(0 ,length - (realLength - strLength)) ;
	}


	public static string getFixTrimString(int length , string input)
	{
		int realLength = getRealLength(input);

		if (realLength > length)
		{
			int width = 0 ;
			int cut = 0 ;
			while (cut < input.Length)
			{
				// For example, with a limit of 5 and "ab中文", the widths 1, 1 and 2 fit for a total
				// of 4, the next 2 would make 6, so "ab中" is kept.
				int charWidth = input[cut] > 255 ? 2 : 1 ;
				if (width + charWidth > length)
				{
					break ;
				}
				width += charWidth ;
				cut ++ ;
			}
			input = input.Substring(0 , cut) ;
		}
		
		return input ;
	}

	public static int getRealLength(string input)
	{
		int realLength = 0 ;

		for(int index = 0 ; index < input.Length ; index ++)
		{
			char temp = input[index] ;

			if (temp > 255)
			{
				realLength += 2 ;
			}
			else
			{
				realLength += 1 ;
			}
		}

		return realLength ;
	}
}
