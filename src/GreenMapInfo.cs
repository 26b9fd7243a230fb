using UnityEngine;

public class GreenMapInfo : MonoBehaviour
{
    /// <summary>
    /// -v 값, y 값, 행 
    /// </summary>
    public int m_flagPosX;  // flag 값을 구하기 위한 x값
    /// <summary>
    /// z값 열
    /// </summary>
    public int m_flagPosY;  // flag값을 구하기 위한 y값

    void Start()
    {
    
    }

    void Update()
    {
    
    }
}
