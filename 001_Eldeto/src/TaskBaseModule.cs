using Eldeto.Common;
using UnityEngine;

//所有通讯提交的基础类
public class TaskBaseModule:BaseModule 
{
  
}
