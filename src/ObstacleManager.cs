/*
 * Places an obstacle at the start, then either moves it back and forth between two points or
 * leaves it at a random spot near where it was set.
 */
using UnityEngine;

public class ObstacleManager : MonoBehaviour
{
    public bool isMoving;
    public Vector3 moveFrom;
    public Vector3 moveTo;
    [Range(3, 8)]
    public float movementLerp = 3;
    public float randomPositionRadius = 1;

    void init()
    {
        if (isMoving)
        {
            transform.position = moveFrom;
        }
        else
        {
            Vector3 position = transform.position;

            // Works in tenths of a unit, because the random call returns whole numbers; x = 2 with
            // radius 1 gives bounds 10 and 30, so the result lies between 1.0 and 3.0.
            float x = (position.x - randomPositionRadius) * 10;
            float randomX = CommonUtils.getNextRandomInt((int)x, (int)((position.x + randomPositionRadius) * 10)) / 10f;

            float z = (position.z - randomPositionRadius) * 10;
            float randomZ = CommonUtils.getNextRandomInt((int)z, (int)((position.z + randomPositionRadius) * 10)) / 10f;

            transform.position = new Vector3(randomX, position.y, randomZ);
        }
    }

	void Start ()
    {
        init();
    }
	
	void Update ()
    {
        if(isMoving)
        {
            // The step is movementLerp / 100 per frame, so the default of 3 moves 0.03 units each
            // frame.
            transform.position = Vector3.MoveTowards(transform.position, moveTo, movementLerp / 100);

            if (Mathf.Abs((transform.position - moveTo).magnitude) < 0.01)
            {
                // Snaps to the target and swaps the two endpoints, so the obstacle heads back
                // toward where it started.
                transform.position = moveTo;
                moveTo = moveFrom;
                moveFrom = transform.position;
            }
        }
    }
}
