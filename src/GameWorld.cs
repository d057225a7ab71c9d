/*
 * Keeps a process-wide list of enemy GameObjects behind a lazily created singleton, reached only
 * through static members. Callers add and remove enemies, and Reset swaps in a fresh instance with
 * an empty list. Two queries pick one enemy: the one nearest a point, or the one at the smallest
 * angle from a look direction, each optionally narrowed by a filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameWorld
{
    private static GameWorld instance_;
    private readonly LinkedList<GameObject> enemies = new LinkedList<GameObject>();

    private GameWorld()
    {
    }

    private static GameWorld Instance
    {
        get
        {
            if (instance_ == null)
            {
                instance_ = new GameWorld();
            }

            return instance_;
        }
    }

    public static void Reset()
    {
        // Replaces the instance rather than clearing it, so an enumerable taken earlier from
        // Enemies still refers to the old list.
        instance_ = new GameWorld();
    }

    public static IEnumerable<GameObject> Enemies => Instance.enemies;

    public static void AddEnemy(GameObject obj)
    {
        Instance.enemies.AddLast(obj);
    }

    public static void RemoveEnemy(GameObject obj)
    {
        // Removes only the first matching node; an object not in the list is ignored.
        Instance.enemies.Remove(obj);
    }

    public static void ClearEnemyList()
    {
        Instance.enemies.Clear();
    }

    public static int EnemiesCount => Instance.enemies.Count;

    public static GameObject GetClosestEnemy(Vector3 pos, Predicate<GameObject> filterChecks = null)
    {
        if (EnemiesCount <= 0)
        {
            return null;
        }

        GameObject closestEnemy = null;
        float closestSqrDist = float.PositiveInfinity;
        foreach (GameObject enm in Enemies)
        {
            float sqrDist = Vector3.SqrMagnitude(pos - enm.transform.position);
            if (sqrDist < closestSqrDist)
            {
                // The filter is only consulted for enemies nearer than the best found so far.
                if (filterChecks != null && !filterChecks(enm))
                {
                    continue;
                }

                closestSqrDist = sqrDist;
                closestEnemy = enm;
            }
        }
        return closestEnemy;
    }

    public static GameObject GetClosestAngleEnemy(Vector3 pos, Vector3 look, Vector3 up, Predicate<GameObject> filterChecks = null)
    {
        if (EnemiesCount <= 0)
        {
            return null;
        }

        GameObject closestEnemy = null;
        float closestAngle = float.PositiveInfinity;
        foreach (GameObject enm in Enemies)
        {
            Enemy enemy = enm.GetComponentInParent<Enemy>();
            if (enemy == null)
            {
                continue;
            }

            // Measures toward the Enemy's body transform; Vector3.Angle ranges from 0 to 180,
            // e.g., straight ahead gives 0 and directly behind 180.
            Vector3 dirToEnemy = (enemy.ValidBodyTransform.position - pos);
            float angle = Vector3.Angle(look, dirToEnemy);
            if (angle < closestAngle)
            {
                if (filterChecks != null && !filterChecks(enm))
                {
                    continue;
                }

                closestAngle = angle;
                closestEnemy = enm;
            }
        }
        return closestEnemy;
    }
}
