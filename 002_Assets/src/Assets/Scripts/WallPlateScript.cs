/*
 * Slides a wall plate along one axis at a time. After a random wait, it picks a destination in the
 * same row or column and eases there over MoveTime seconds, then waits again. Update drives the
 * easing, starts a move when one is due, and ends the move when the position reaches the
 * destination.
 */
using System;
using UnityEngine;

public class WallPlateScript : MonoBehaviour
{
	public SpriteRenderer fan;

    Vector3 startLocation;
    Vector3 destination;
    float nextMove;
    float startTime;
    bool isMoving;
    bool moveHorizontal;

    int MoveTime;

    public void Start()
    {
        startLocation = transform.position;
        // The integer Range excludes its maximum, so the first wait is 1 to 9 seconds and MoveTime
        // is 10 to 14.
        nextMove = Time.time + UnityEngine.Random.Range(1, 10);
		fan.sortingOrder = gameObject.GetComponent<SpriteRenderer>().sortingOrder + 1;
        MoveTime = UnityEngine.Random.Range(10, 15);
    }

    void FindDestination()
    {
        float newCoord = 0f;

        Vector2 mapPos = Vector2.zero;

        moveHorizontal = UnityEngine.Random.Range(0, 2) == 0 ? true : false;

        // The search is capped at 500 tries; if no try lands on a '#' cell at floor level 1 or 2,
        // the last random coordinate is used anyway.
        int iterationCount = 500;

        while (true)
        {
            mapPos = MapGenerator.WorldSpaceToMapSpace(transform.position);
            if (moveHorizontal == true)
                newCoord = mapPos.x = UnityEngine.Random.Range(0, LevelManager.Instance.CurrentMap.BoardWidth);
            else
                newCoord = mapPos.y = UnityEngine.Random.Range(0, LevelManager.Instance.CurrentMap.BoardHeight);

            var cell = LevelManager.Instance.CurrentMap.Map[(int)mapPos.y, (int)mapPos.x];
            bool onFloor = cell.FloorLevel == 1 || cell.FloorLevel == 2;

            if (onFloor && cell.Type == '#')
                break;

            if (--iterationCount == 0)
                break;
        }

        newCoord *= MapGenerator.MapUnitSize.y;

        if (moveHorizontal == true)
            destination = new Vector3(newCoord, startLocation.y, transform.position.z);
        else
            destination = new Vector3(startLocation.x, -newCoord, transform.position.z);

        MoveTime = UnityEngine.Random.Range(10, 15);
    }

    public void Update()
    {
        if (isMoving)
        {
            var current = transform.position;

            if (moveHorizontal == true)
                current.x = (float)Easing.QuartEaseInOut(Time.time - startTime, startLocation.x, destination.x - startLocation.x, MoveTime);
            else
                current.y = (float)Easing.QuartEaseInOut(Time.time - startTime, startLocation.y, destination.y - startLocation.y, MoveTime);

            transform.position = current;
        }

        if (Time.time >= nextMove && !isMoving)
        {
            isMoving = true;
            startTime = Time.time;
            // startLocation is refreshed before FindDestination, which keeps the other axis at
            // this value.
            startLocation = transform.position;
            FindDestination();
        }

        if (isMoving && transform.position == destination)
        {
            isMoving = false;
            nextMove = Time.time + UnityEngine.Random.Range(1, 4);
        }
    }
}
