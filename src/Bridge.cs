using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// 로딩 후 다른 씬으로 넘길 때 이전 씬의 자원을 모두 해제시키는데 약간의 시간이 소모되는데,
/// 이 시간이 원하지 않게 씬이 멈추는 것처럼 보이는 현상을 줄이기 위해  다른 씬으로 이동
/// 하기 직전에 이 Bridge 씬으로 잠깐 이동했다 넘어가기 위해 만들어진 씬이다
/// </summary>
public class Bridge : MonoBehaviour
{
    public static string scene = string.Empty;

    IEnumerator Start()
    {
        // Collect, then yield one frame before loading. An empty scene name leaves the game here.
        System.GC.Collect();
        yield return null;
        if( string.IsNullOrEmpty( scene ) == false )
        {
            SceneManager.LoadScene( scene );
        }
    }
}
