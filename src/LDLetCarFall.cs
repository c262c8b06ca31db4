/*
 * After duration seconds, turns the platform collider into a trigger so bodies pass through it,
 * then makes it solid again five seconds later. The next script starts immediately.
 */
using UnityEngine;
using System.Collections;

public class LDLetCarFall : LDScript
{
    public Collider platrofm;

    public override void StartScript()
    {
        StartCoroutine(startInSeconds());       
        goToNextScript();
    }

    public override void EndScript()
    {
        
    }
 
    IEnumerator startInSeconds()
    {
        yield return new WaitForSeconds(duration);
        platrofm.isTrigger = true;
       
        yield return new WaitForSeconds(5f);
        platrofm.isTrigger = false;

    }}
