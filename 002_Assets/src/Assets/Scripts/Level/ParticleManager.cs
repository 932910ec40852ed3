using System.Collections.Generic;
using UnityEngine;

// Hands finished impact particles back to AmmoManager and ejects the spent shells of every shot.
// The level scripts give it the shell prefab and call Update each frame.
public class ParticleManager
{
    static ParticleManager instance;

    public static ParticleManager Instance()
    {
        if (instance == null)
            instance = new ParticleManager();
        return instance;
    }

    const int MaxShells = 64;
    const float ImpactLength = 1.0f;
    const float ShellForce = 30.0f;

    public GameObject ShellPrefab;

    List<ParticleSystem> impacts = new List<ParticleSystem>(64);
    List<float> impactTimes = new List<float>(64);
    GameObject[] shells = new GameObject[MaxShells];
    int shellIdx;

    public void Manage(ParticleSystem ps)
    {
        impacts.Add(ps);
        impactTimes.Add(Time.time);
    }

    public void Update()
    {
        for (int i = impacts.Count - 1; i >= 0; i--)
        {
            // impacts of a previous scene are gone
            if (impacts[i] == null)
            {
                impacts.RemoveAt(i);
                impactTimes.RemoveAt(i);
            }
            else if (Time.time - impactTimes[i] >= ImpactLength)
            {
                impacts[i].Stop();
                AmmoManager.Instance.ReleaseImpact(impacts[i]);
                impacts.RemoveAt(i);
                impactTimes.RemoveAt(i);
            }
        }
    }

    // the oldest shell is reused once MaxShells lie on the floor
    public void SpawnShell(Vector3 position, Quaternion rotation, bool left)
    {
        GameObject shell = shells[shellIdx];
        if (shell == null)
        {
            shell = Object.Instantiate(ShellPrefab, position, rotation);
            shells[shellIdx] = shell;
        }
        else
        {
            shell.transform.position = position;
            shell.transform.rotation = rotation;
            shell.SetActive(true);
        }

        Rigidbody2D rb = shell.GetComponent<Rigidbody2D>();
        if (rb)
        {
            rb.velocity = Vector2.zero;
            rb.AddForce(shell.transform.right * (left ? -ShellForce : ShellForce));
        }

        shellIdx++;
        if (shellIdx == MaxShells)
            shellIdx = 0;
    }

    // a new level: the old shells and impacts went with the old scene
    public void ResetShells()
    {
        for (int i = 0; i < MaxShells; i++)
            shells[i] = null;
        shellIdx = 0;
        impacts.Clear();
        impactTimes.Clear();
    }
}
