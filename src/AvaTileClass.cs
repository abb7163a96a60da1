/*
 * Marks rows given in a JSON array with small textured quads, picking a face for each from its
 * distance to the avatar's row. Start fills a pool of four tiles parked at a fixed spot.
 * UpdateTiles parks them all again, moves one pool tile per entry, and writes floors taken from
 * entries above and below the avatar into the game state. Faces are set by overwriting each quad's
 * UV coordinates. CreateFingerTiles makes two extra tiles outside the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class AvaTileClass : MonoBehaviour
{
    public GameObject TileFinger;
    public GameObject TileCircle;

    List<GameObject> AvaTile;

    /// <summary>
    /// The two tiles are kept only in the public fields, so UpdateTiles never moves them.
    /// </summary>
    public void CreateFingerTiles()
    {
        TileCircle = Instantiate(Resources.Load ("AvaTile")) as GameObject;
        TileCircle.transform.localScale = Vector3.one * 0.2f;
        TileCircle.transform.position = Vector3.zero;
        TileCircle.transform.localPosition = new Vector3(0, -0.5f, -0.068f);
        TileCircle.transform.rotation = Quaternion.Euler(90, 90, 0);

        ConvertTileToCircle(TileCircle);

        TileFinger = Instantiate(Resources.Load ("AvaTile")) as GameObject;
        TileFinger.transform.localScale = Vector3.one * 1f;
        TileFinger.transform.position = Vector3.zero;
        TileFinger.transform.localPosition = new Vector3(0, -0.9f, 0);
        TileFinger.transform.rotation = Quaternion.Euler(90, 90, 0);

        ConvertTileToFinger(TileFinger);
    }

    void Start ()
    {
        AvaTile = new List<GameObject>();

        for (int i = 0; i < 4; ++i)
        {
            GameObject T;
            T = Instantiate(Resources.Load ("AvaTile")) as GameObject;
            T.transform.localScale = Vector3.one * 0.3f;
            T.transform.position = Vector3.zero;
            // This parking spot is shared with UpdateTiles, so any tile without an entry rests
            // here.
            T.transform.localPosition = new Vector3(0.12f, -10.3f, -0.781f);
            T.transform.rotation = Quaternion.Euler(90, 90, 0);
            AvaTile.Add(T);
        }
    }

    public void UpdateTiles(JSONArray tiles)
    {

        bool prevFlag = false, nextFlag = false;

        foreach (GameObject T in AvaTile)
        {
            T.transform.localPosition = new Vector3(0.12f, -10.3f, -0.781f);
        }

        for (int i = 0; i < tiles.Count; ++i)
        {
            // The avatar's row is its height divided by the 0.6 row spacing, truncated. This
            // branch has no flag guard, so the last entry above that row wins; it is divided by 5
            // with integer division, so row 12 gives floor 2.
            if (tiles[i].AsInt > (int)(GameRoot.Instance.Avatar.transform.position.y / 0.6f))
            {
                prevFlag = true;
                GameRoot.Instance.Game.prevPlayerAtFloor =  tiles[i].AsInt/5;
            }
            // Only the first entry below the row sets the next floor. An entry equal to the
            // avatar's row sets neither floor.
            if (!nextFlag)
            {
                if (tiles[i].AsInt < (int)(GameRoot.Instance.Avatar.transform.position.y / 0.6f))
                {
                    nextFlag = true;
                    GameRoot.Instance.Game.nextPlayerAtFloor =  tiles[i].AsInt/5;
                }
            }

            // Tiles cycle from front to back. With more than four entries, earlier tiles are moved
            // again and only the last four stay placed.
            GameObject T = AvaTile[0];
            AvaTile.RemoveAt(0);
            // Row 10 sits at 0.3 + 10 * 0.6 = 6.3.
            T.transform.localPosition = new Vector3(-0.078f, 0.3f + tiles[i].AsInt * 0.6f, -1.05f);
            // With the avatar at y 3.0 (row 5), entry 9 gives delta 4, super happy; 7 gives 2,
            // happy; 6 or 5 give anxious; 4 gives sad; 3 gives very sad.
            int delta = tiles[i].AsInt - (int) (GameRoot.Instance.Avatar.transform.position.y / 0.6f);
            if (delta > 3)
            {
                ConvertTileToSuperHappy(T);
            }
            else if (delta > 1)
            {
                ConvertTileToHappy(T);
            }
            else if (delta >= 0)
            {
                ConvertTileToAnxious(T);
            }
            else if (delta < -1)
            {
                ConvertTileToVerySad(T);
            }
            else if (delta < 0)
            {
                ConvertTileToSad(T);
            }
            AvaTile.Insert(AvaTile.Count, T);
        }

        // An empty array leaves both flags false, so both floors become zero.
        if (!prevFlag)
        {
            GameRoot.Instance.Game.prevPlayerAtFloor =  0;
        }
        if (!nextFlag)
        {
            GameRoot.Instance.Game.nextPlayerAtFloor =  0;
        }
    }

    /// <summary>
    /// Each face method writes a one-unit UV square at its own integer offset, in the same corner
    /// order, and the array must match the quad's four vertices. Reading MeshFilter.mesh gives this
    /// object its own mesh, so other tiles keep their face.
    /// </summary>
    void ConvertTileToSuperHappy(GameObject tile)
    {
        Vector2[] UV = new Vector2[4];
        UV[0] = new Vector2(1.0f, 3.0f);
        UV[1] = new Vector2(0.0f, 2.0f);
        UV[2] = new Vector2(0.0f, 3.0f);
        UV[3] = new Vector2(1.0f, 2.0f);
        tile.GetComponent<MeshFilter>().mesh.uv = UV;
    }

    void ConvertTileToHappy(GameObject tile)
    {
        Vector2[] UV = new Vector2[4];
        UV[0] = new Vector2(2.0f, 3.0f);
        UV[1] = new Vector2(1.0f, 2.0f);
        UV[2] = new Vector2(1.0f, 3.0f);
        UV[3] = new Vector2(2.0f, 2.0f);
        tile.GetComponent<MeshFilter>().mesh.uv = UV;
    }

    void ConvertTileToAnxious(GameObject tile)
    {
        Vector2[] UV = new Vector2[4];
        UV[0] = new Vector2(3.0f, 3.0f);
        UV[1] = new Vector2(2.0f, 2.0f);
        UV[2] = new Vector2(2.0f, 3.0f);
        UV[3] = new Vector2(3.0f, 2.0f);
        tile.GetComponent<MeshFilter>().mesh.uv = UV;
    }

    void ConvertTileToBrag(GameObject tile)
    {
        Vector2[] UV = new Vector2[4];
        UV[0] = new Vector2(1.0f, 2.0f);
        UV[1] = new Vector2(0.0f, 1.0f);
        UV[2] = new Vector2(0.0f, 2.0f);
        UV[3] = new Vector2(1.0f, 1.0f);
        tile.GetComponent<MeshFilter>().mesh.uv = UV;
    }

    void ConvertTileToAlmost(GameObject tile)
    {
        Vector2[] UV = new Vector2[4];
        UV[0] = new Vector2(2.0f, 2.0f);
        UV[1] = new Vector2(1.0f, 1.0f);
        UV[2] = new Vector2(1.0f, 2.0f);
        UV[3] = new Vector2(2.0f, 1.0f);
        tile.GetComponent<MeshFilter>().mesh.uv = UV;
    }


    void ConvertTileToVerySad(GameObject tile)
    {
        Vector2[] UV = new Vector2[4];
        UV[0] = new Vector2(1.0f, 1.0f);
        UV[1] = new Vector2(0.0f, 0.0f);
        UV[2] = new Vector2(0.0f, 1.0f);
        UV[3] = new Vector2(1.0f, 0.0f);
        tile.GetComponent<MeshFilter>().mesh.uv = UV;
    }

    void ConvertTileToSad(GameObject tile)
    {
        Vector2[] UV = new Vector2[4];
        UV[0] = new Vector2(2.0f, 1.0f);
        UV[1] = new Vector2(1.0f, 0.0f);
        UV[2] = new Vector2(1.0f, 1.0f);
        UV[3] = new Vector2(2.0f, 0.0f);
        tile.GetComponent<MeshFilter>().mesh.uv = UV;
    }

    void ConvertTileToFinger(GameObject tile)
    {
        Vector2[] UV = new Vector2[4];
        UV[0] = new Vector2(3.0f, 2.0f);
        UV[1] = new Vector2(2.0f, 1.0f);
        UV[2] = new Vector2(2.0f, 2.0f);
        UV[3] = new Vector2(3.0f, 1.0f);
        tile.GetComponent<MeshFilter>().mesh.uv = UV;
    }

    void ConvertTileToCircle(GameObject tile)
    {
        Vector2[] UV = new Vector2[4];
        UV[0] = new Vector2(3.0f, 1.0f);
        UV[1] = new Vector2(2.0f, 0.0f);
        UV[2] = new Vector2(2.0f, 1.0f);
        UV[3] = new Vector2(3.0f, 0.0f);
        tile.GetComponent<MeshFilter>().mesh.uv = UV;
    }
}
