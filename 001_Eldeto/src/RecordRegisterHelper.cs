/*
 * Declares one static method, recordRegisterMethod, which takes a user id as a long.
 */
using UnityEngine;
using Eldeto.Common;
using Hashtable = System.Collections.Hashtable;

class RecordRegisterHelper
{
    public static void recordRegisterMethod(long uid)
    {

    }
}
