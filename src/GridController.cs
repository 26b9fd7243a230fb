/*
 * Builds a grid of line segments that follows the ground between a start point and an end point,
 * and a pool of GridWave markers that slide down the sloped cross segments. InitGrid must run
 * first, because it creates the root object and the 150-wave pool that StartCreateGrid indexes.
 * CreateGrid rebuilds every segment under the root and leaves the root inactive until
 * ActiveGrid(true) shows it. ActiveGrid also adds a guide object attached to a camera once a grid
 * exists. DestroyGrid removes the segments and the guide and deactivates the pooled waves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 기존 GridRender와 다른점은 캐릭터 카메라에 달려있어 속도가 다르고
/// 카메라에 그리드의 영향을 받지 않고 무조건 보여지도록 고정시킨 점이다.
/// 
/// 최대 그리드 갯수 안에서 arrow에서 지정한 방향으로 GridWave를 배치하여 간다.
/// </summary>
public class GridController : MonoBehaviour
{
    /// <summary>
    /// Optional. When set, wave yaw follows its local Y angle and the guide is parented to it.
    /// </summary>
    public GameObject m_camera;

    /// <summary>
    /// Lateral extent in cells: segments sit at offsets -2.5 to 2.5 across the path.
    /// </summary>
    private int maxGridWidth = 5;
    /// <summary>
    /// Bounds on the number of cells along the path.
    /// </summary>
    private int minGridHeight = 5;
    private int maxGridHeight = 30;
    /// <summary>
    /// Size of the wave pool. Cross segments beyond this count get no wave.
    /// </summary>
    private int gridNum = 150;
    private float minSpeed = 0.01f; // 이 값 이하는 끄는 값
    private float cellW = .01f;  // 그물 너비
    /// <summary>
    /// Line width for cross segments, four times cellW, which is used for segments running along
    /// the path.
    /// </summary>
    private float cellH = .04f;
    /// <summary>
    /// Offset added above each raycast hit point.
    /// </summary>
    private float height_plus = .01f;

    private float testSpeed = 0f; // testSpeed 값이 있으면 모두 그 값으로 대체

    /// <summary>
    /// Kept so MakeBallGrid can rebuild the path direction later.
    /// </summary>
    private Vector3 startGridPos;
    private Vector3 endGridPos;

    private GameObject gridObject;
    /// <summary>
    /// Every segment object plus the guide. All of them are destroyed on rebuild or by DestroyGrid.
    /// </summary>
    private List<GameObject> list_grid;
    private List<GameObject> list_wave_h;
    private List<GameObject> list_wave_w;

    void Start()
    {
    
    }

    /// <summary>
    /// Repeated calls reuse the root, destroy the previous pool and build a new one. Waves start
    /// far below, at y -1000, and stay inactive until StartCreateGrid places them.
    /// </summary>
    public void InitGrid()
    {
        if (gridObject == null)
        {
            gridObject = new GameObject();
            gridObject.name = "Grid";
        }

        if (list_wave_h != null)
        {
            for (int i = 0; i < list_wave_h.Count; i++)
            {
                Destroy(list_wave_h[i]);
            }
        }
        list_wave_h = null;

        if (list_wave_w != null)
        {
            for (int i = 0; i < list_wave_w.Count; i++)
            {
                Destroy(list_wave_w[i]);
            }
        }
        list_wave_w = null;

        list_wave_w = new List<GameObject>();
        for (int i = 0; i < gridNum; i++)
        {
            // Each wave is a new GridWave prefab instance with the GridWave component added here.
            // Init shrinks it to 70% scale.
            GameObject wave_w = Instantiate(Resources.Load("Prefab/GridWave", typeof(GameObject)) as GameObject);
            GridWave gw = wave_w.AddComponent<GridWave>();
            wave_w.transform.parent = gridObject.transform;
            wave_w.transform.position = new Vector3(0, -1000, 0);
            gw.Init();
            wave_w.SetActive(false);
            list_wave_w.Add(wave_w);
        }
    }

    /// <summary>
    /// The coroutine never yields before its end, so the whole grid is rebuilt during this call.
    /// </summary>
    public void CreateGrid(Vector3 _start, Vector3 _end)
    {
        StartCoroutine(StartCreateGrid(_start, _end, 0));
    }

    /// <summary>
    /// Shows or hides the root and everything under it. The guide is made only when list_grid
    /// exists, and again after a rebuild has destroyed the previous guide.
    /// </summary>
    public void ActiveGrid(bool bEnable)
    {
        gridObject.SetActive(bEnable);

        if (ballGuide == null)
        {
            MakeBallGrid();
        }
    }

    IEnumerator StartCreateGrid(Vector3 _start, Vector3 _end, float angle)
    {
        // The root stays hidden after the rebuild until a caller shows it with ActiveGrid.
        gridObject.SetActive(false);
        gridObject.transform.position = _start;

        // Destroys the previous segments and also the old guide, which MakeBallGrid added to this
        // list.
        if (list_grid != null)
        {
            for (int i = 0; i < list_grid.Count; i++)
            {
                Destroy(list_grid[i]);
            }
        }
        list_grid = null;
        list_grid = new List<GameObject>();

        startGridPos = _start;
        endGridPos = _end;

        // Flattening to the XZ plane makes the path direction level. Heights come only from the
        // raycasts.
        Vector3 dir = _end - _start;
        dir.y = 0;
        dir.Normalize();
        // Perpendicular unit vector across the path, because dir is horizontal and has unit
        // length.
        Vector3 horizon = Vector3.Cross(dir, Vector3.up);

        int _width = maxGridWidth;
        // Cell count along the path is the truncated distance plus 2, clamped to 5..30. A distance
        // of 12.7 gives 14. A distance of 2.0 gives 4, which is raised to 5.
        int _height = (int)Vector3.Distance(_start, _end) + 2;
        if (_height < minGridHeight)
            _height = minGridHeight;
        else if (_height > maxGridHeight)
            _height = maxGridHeight;

        // Signed yaw of dir from world forward, negative when dir points toward -X. It sets wave
        // yaw when no camera is assigned.
        float yangle = Vector3.Angle(Vector3.forward, dir);
        if (dir.x < 0)
            yangle = -yangle;

        int idx = 0;
        // Segments along the path: for each of _height rows and six lateral offsets from -2.5 to
        // 2.5, one segment runs from row y to row y+1.
        for (int y = 0; y < _height; y++)
        {
            for (float x = -(_width * 0.5f); x <= (_width * 0.5f); x += 1)
            {
                RaycastHit ray;
                // Each endpoint drops onto whatever a downward ray from one unit above hits. On a
                // miss it keeps its position at the start point's height.
                Vector3 svec = _start + dir * y + horizon * x;
                if (Physics.Raycast(new Ray(svec + Vector3.up, Vector3.down), out ray, Mathf.Infinity))
                {
                    svec = ray.point + Vector3.up * height_plus;
                }

                Vector3 evec = _start + dir * y + horizon * x + dir;
                if (Physics.Raycast(new Ray(evec + Vector3.up, Vector3.down), out ray, Mathf.Infinity))
                {
                    evec = ray.point + Vector3.up * height_plus;
                }


                GameObject line = new GameObject("cell");
                line.transform.parent = gridObject.transform;
                line.transform.localPosition = Vector3.zero;
                list_grid.Add(line);

                LineRenderer lr = line.AddComponent<LineRenderer>();
                // Positions are made relative to _start because the line is local to the root,
                // which was moved to _start.
                lr.SetPosition(0, svec - _start);
                lr.SetPosition(1, evec - _start);
                
                lr.material = Resources.Load("Material/GridLineMaterial") as Material;
                lr.useWorldSpace = false;
                lr.SetWidth(cellW, cellW);
            }
        }

        //가로줄
        idx = 0;
        // Cross segments: _height+1 rows of five one-unit pieces starting at -2.5 to 1.5. That is
        // up to 31×5 = 155 pieces, more than the pool, so waves stop being assigned after 150.
        for (int y = 0; y <= _height; y++)
        {
            for (float x = -(_width * 0.5f); x < (_width * 0.5f); x += 1f)
            {
                RaycastHit ray;
                Vector3 svec = _start + dir * y + horizon * x;
                if (Physics.Raycast(new Ray(svec + Vector3.up, Vector3.down), out ray, Mathf.Infinity))
                {
                    svec = ray.point + Vector3.up * height_plus;
                }

                Vector3 evec = _start + dir * y + horizon * x + horizon;
                if (Physics.Raycast(new Ray(evec + Vector3.up, Vector3.down), out ray, Mathf.Infinity))
                {
                    evec = ray.point + Vector3.up * height_plus;
                }

                GameObject line = new GameObject("cell");
                line.transform.parent = gridObject.transform;
                line.transform.localPosition = Vector3.zero;
                list_grid.Add(line);

                // The first gridNum cross pieces each get a pool wave, in creation order.
                if (idx < list_wave_w.Count)
                {
                    GridWave gw = list_wave_w[idx].GetComponent<GridWave>();
                    // Pitch is the angle between the endpoints' normalized world positions. Yaw
                    // follows the camera if one is set, otherwise the path.
                    if (m_camera != null)
                        list_wave_w[idx].transform.localEulerAngles = new Vector3(Vector3.Angle(svec.normalized, evec.normalized), m_camera.transform.localEulerAngles.y, 0);
                    else
                        list_wave_w[idx].transform.localEulerAngles = new Vector3(Vector3.Angle(svec.normalized, evec.normalized), yangle, 0);
                    
                    // from is always the higher end, so the wave moves downhill.
                    if (svec.y > evec.y)
                    {
                        gw.from = svec;
                        gw.to = evec;
                    }
                    else
                    {
                        gw.from = evec;
                        gw.to = svec;
                    }

                    // Speed equals the height difference. Ends at 0.35 and 0.30 give 0.05, which
                    // exceeds minSpeed, so the wave shows. On a level piece the wave is hidden.
                    gw.speed = Mathf.Abs(svec.y - evec.y);
                    if (testSpeed > 0)
                        gw.speed = testSpeed;
                    
                    // The wave starts at its upper end in world space, and GridWave lerps from
                    // there.
                    list_wave_w[idx].transform.position = gw.from;

                    if (gw.speed > minSpeed)
                    {
                        list_wave_w[idx].SetActive(true);
                    }
                    else
                    {
                        list_wave_w[idx].SetActive(false);
                    }
                    idx++;
                }

                LineRenderer lr = line.AddComponent<LineRenderer>();
                lr.SetPosition(0, svec - _start);
                lr.SetPosition(1, evec - _start);
                
                lr.material = Resources.Load("Material/GridLineMaterial") as Material;
                lr.useWorldSpace = false;
                lr.SetWidth(cellH, cellH);
            }
        }

        yield break;
    }

    /// <summary>
    /// Created by ActiveGrid once a grid exists. After it is destroyed through list_grid, Unity's
    /// null check on it succeeds and a new guide can be made.
    /// </summary>
    GameObject ballGuide;
    /// <summary>
    /// Places an empty guide at the start point, pitched by the start-to-first-cell angle minus 5
    /// degrees and yawed toward the end, then parents it to a camera. Returns without doing
    /// anything before a grid has been built.
    /// </summary>
    public void MakeBallGrid()
    {
        if (list_grid == null)
        {
            return;
        }

        ballGuide = new GameObject("ptGuide");
        ballGuide.transform.position = new Vector3(startGridPos.x, startGridPos.y, startGridPos.z);

        Vector3 dir = endGridPos - startGridPos;
        dir.y = 0;
        Vector3 horizon = Vector3.Cross(dir, Vector3.up);

        float yangle = Vector3.Angle(Vector3.forward, dir);
        if (dir.x < 0)
            yangle = -yangle;

        RaycastHit ray;
        Vector3 svec = startGridPos;
        // The start point and the point one unit along the path are both snapped to the ground
        // like grid endpoints.
        if (Physics.Raycast(new Ray(svec + Vector3.up, Vector3.down), out ray, Mathf.Infinity))
        {
            svec = ray.point + Vector3.up * height_plus;
        }

        Vector3 evec = startGridPos + dir.normalized;
        if (Physics.Raycast(new Ray(evec + Vector3.up, Vector3.down), out ray, Mathf.Infinity))
        {
            evec = ray.point + Vector3.up * height_plus;
        }

        ballGuide.transform.localEulerAngles = new Vector3(Vector3.Angle(svec.normalized, evec.normalized) - 5, yangle, 0);
        // Assigning the parent keeps the world pose just computed, and from then on the guide
        // moves with the camera.
        if (m_camera != null)
        {
            ballGuide.transform.parent = m_camera.transform;
        } else
        {
            // With no camera assigned, the guide is parented to the main camera.
            ballGuide.transform.parent = Camera.main.transform;
        }
        // Added to list_grid so the next rebuild or DestroyGrid removes it.
        list_grid.Add(ballGuide);
    }

    /// <summary>
    /// Destroys the segments and the guide but keeps the lists and the pool. Waves are only
    /// deactivated, so CreateGrid can run again without another InitGrid.
    /// </summary>
    public void DestroyGrid()
    {
        if (list_grid != null)
        {
            for (int i = 0; i < list_grid.Count; i++)
            {
                Destroy(list_grid[i]);
            }
        }

        // Expects the pool lists, when present, to hold gridNum entries, as InitGrid creates them.
        for (int i = 0; i < gridNum; i++)
        {
            if (list_wave_h != null)
            {
                list_wave_h[i].SetActive(false);
            }
            if (list_wave_w != null)
            {
                list_wave_w[i].SetActive(false);
            }
        }
    }
}
