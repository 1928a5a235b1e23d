using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

public class BuffCreater
{
    /// <summary>
    /// 根据读取的buff名创建buff
    /// </summary>
    /// <param name="buffName"></param>
    public static Buff GetBuff(string buffName)
    {
        // A null or empty name yields no buff.
        if (buffName == null || buffName.CompareTo(string.Empty) == 0)
            return null;

        //类实例化
        Assembly assem = Assembly.GetExecutingAssembly();
        //类名
        string className = Regex.Match(buffName, @"\w+(?=\()|\w+").Value;
        //构造传参
        string constructorParams = Regex.Match(buffName, @"(?<=\()(.+?)(?=\))").Value;

        Buff createBuff;
        // Null for any name that does not exist in this assembly.
        var classType = assem.GetType(className);

        //需要构造传参
        if (constructorParams.CompareTo(string.Empty) != 0)
        {
            //装填参数
            string[] strParams = constructorParams.Split(',');

            //参数需要类对象，提前用list先整理
            List<object> paramValues = new List<object>();
            for (int i = 0; i < strParams.Length; i++)
            {
                // Every argument is parsed as a float, so the chosen constructor must take only
                // floats, written with a decimal point whatever the culture.
                paramValues.Add(float.Parse(strParams[i], System.Globalization.CultureInfo.InvariantCulture));
            }
            createBuff = System.Activator.CreateInstance(classType, paramValues.ToArray()) as Buff;
        }
        //不需要构造传参
        else
        {
            createBuff = System.Activator.CreateInstance(classType) as Buff;
        }
        return createBuff;
    }
}
