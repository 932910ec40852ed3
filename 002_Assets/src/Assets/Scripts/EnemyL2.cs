/// <summary>
/// Ram enemy that, from Awake on, thrusts along its up axis with force 50000 every 2.5 seconds.
/// </summary>
public class EnemyL2 : EnemyRamScript
{
    UnityEngine.Rigidbody2D rigid;

    void Awake()
    {
        InvokeRepeating("Burst", 0, 2.5f);
        rigid = GetComponent<UnityEngine.Rigidbody2D>();
    }

    void Burst()
    {
        rigid.AddForce(gameObject.transform.up * 50000);
    }
}
