/*
 * Holds one page of Facebook friends plus the previous and next paging URLs.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;

public class FBFriendDataInfo
{
	#region ■变量
    public string strPreviousURL = null;
    public string strNextURL = null;
    public List<FBFriendInfo> listFriend = new List<FBFriendInfo>();
	#endregion

    #region ■构造
    public FBFriendDataInfo()
    {
        Init();
    }
    #endregion

    #region ■功能
	public void Init()
	{
        strPreviousURL = string.Empty;
        strNextURL = string.Empty;
        listFriend.Clear();
    }

    // 设定
    public void Set(FBFriendDataInfo info)
    {
        // Init empties the list first, so Set replaces the entries instead of appending to them,
        // and it copies references into this object's own list rather than sharing the list.
        Init();

        strPreviousURL = info.strPreviousURL;
        strNextURL = info.strNextURL;
        listFriend.AddRange(info.listFriend);
    }
    #endregion
}
