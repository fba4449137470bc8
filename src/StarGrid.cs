/*
 * Keeps a row of Star objects matching a maximum count and lights the first stars up to the
 * current count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class StarGrid : MonoBehaviour
{
    public List<Star> stars;
    public GameObject star_pre;
    public Transform star_grid;
    public int starCount;
    public int maxStarCount;
    public void SetStarCount(int currentCount, int maxCount)
    {
        // More stars than allowed makes it destroy them all and rebuild from scratch. For example,
        // 5 stars with max 3 destroys 5 and creates 3, and a current count of 2 then lights stars
        // 0 and 1.
        if (stars.Count > maxCount)
        {
            foreach (var star in stars)
            {
                Destroy(star.gameObject);
            }
            stars.Clear();
        }
        if (stars.Count < maxCount)
        {
            var diff = maxCount - stars.Count;
            for (int i = 0; i < diff; i++)
            {
                var star = Instantiate(star_pre, star_grid).GetComponent<Star>();
                stars.Add(star);
            }
        }
        starCount = currentCount;
        maxStarCount = maxCount;
        for (int i = 0; i < stars.Count; i++)
        {
            stars[i]?.SetStar(i < currentCount);
        }
    }

    /// <summary>
    /// Only relights the existing stars and leaves maxStarCount and the number of stars unchanged.
    /// </summary>
    public void SetStarCount_WithoutNotifcation(int count)
    {
        starCount = count;
        for (int i = 0; i < stars.Count; i++)
        {
            stars[i]?.SetStar_WithoutNotifcation(i < count);
        }
    }
}
