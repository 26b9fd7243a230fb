/*
 * Lays a 13×39 lattice of points on the ground along the ball's forward axis. It draws every other
 * row and column with LineRenderers and animates wave meshes that roll downhill along the lattice.
 * InitGrid creates all points, waves and lines once; SetGrid reuses them, moves the lattice to the
 * ball and re-samples ground heights for the rows within reach of the hole. Point positions are
 * stored both in world form (gridVector) and local form (gridLocalVector), and WaveObject reads
 * these to pick a direction and detect passing a point. FixedUpdate moves waves while bShowWave is
 * set, and the Repeat coroutine re-runs SetGrid every five seconds until StopGrid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GridRenderer : MonoBehaviour
{
    /// <summary>
    /// A wave mesh bound to one lattice point that moves toward the lower neighbour along its row
    /// (type 0) or its column (type 1). For type 0, x is the column and y is the row; for type 1, x
    /// is the row and y is the column. moveTarget is the lattice index the wave is heading for.
    /// </summary>
    private class WaveObject
    {
        public int type;
        public int x;
        public int y;
        private int moveTarget;
        public float speed;
        public GameObject gameObject;
        public Vector3 startPosition;
        public Quaternion startRotation;
        /// <summary>
        /// Converts the height difference between neighbours into travel speed.
        /// </summary>
        private float moveSpeed = 7.2f;

        /// <summary>
        /// Records the current local pose so InitPosition can restore it. Speed stays 0 until
        /// SetDirection runs.
        /// </summary>
        public WaveObject(int type, int x, int y, GameObject gobj)
        {
            this.type = type;
            this.x = x;
            this.y = y;
            this.speed = 0;
            this.moveTarget = x;
            gameObject = gobj;
            startPosition = gameObject.transform.localPosition;
            startRotation = gameObject.transform.localRotation;
        }

        public void InitPosition()
        {
            gameObject.transform.localPosition = startPosition;
            gameObject.transform.localRotation = startRotation;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        /// <summary>
        /// Restarts from the wave's own index. The null local list means no snapping, and maxZ -1
        /// means the whole lattice is the bound.
        /// </summary>
        public void SetDirection(List<List<Vector3>> gridVector)
        {
            moveTarget = x;
            SetDirection2(gridVector, null, -1);
        }

        /// <summary>
        /// Checks the two neighbours of moveTarget. If either lies outside the lattice, the wave
        /// stops with speed 0. Otherwise speed is the height rise from neighbour i1 to neighbour i2
        /// times 7.2, and the next target is the lower of the two. For example, heights 0.10 and
        /// 0.15 give speed 0.36 and target i1. Equal heights give 0 and leave the target unchanged.
        /// </summary>
        private void SetDirection2(List<List<Vector3>> gridVector, List<List<Vector3>> gridLocalVector, int maxZ)
        {
            int i1 = moveTarget - 1;
            int i2 = moveTarget + 1;
            if (type == 0)
            {
                if (i2 >= gridVector[y].Count || i1 < 0)
                {
                    speed = 0;
                }
                else
                {
                    // During Run the wave snaps onto the point it has just passed, which discards
                    // the overshoot from the last step.
                    if (gridLocalVector != null)
                        gameObject.transform.localPosition = gridLocalVector[y][moveTarget];
                    gameObject.transform.LookAt(gridVector[y][i1]);
                    // The row wave turns a quarter turn from facing its i1 neighbour, and Run
                    // translates it along its local left.
                    gameObject.transform.Rotate(new Vector3(0, 90, 0));
                    speed = (gridVector[y][i2].y - gridVector[y][i1].y) * moveSpeed;
                    if (speed > 0)
                        moveTarget = i1;
                    else if (speed < 0)
                        moveTarget = i2;
                }
            }
            else
            {
                // -1 selects the full row count. Run passes the field maxZ instead, which keeps
                // column waves within the active rows.
                if (maxZ == -1)
                    maxZ = gridVector.Count;
                if (i2 >= maxZ || i1 < 0)
                {
                    speed = 0;
                }
                else
                {
                    if (gridLocalVector != null)
                        gameObject.transform.localPosition = gridLocalVector[moveTarget][y];
                    gameObject.transform.LookAt(gridVector[i1][y]);
                    speed = (gridVector[i2][y].y - gridVector[i1][y].y) * moveSpeed;
                    if(speed > 0)
                        moveTarget = i1;
                    else if(speed < 0)
                        moveTarget = i2;
                }
            }
        }

        /// <summary>
        /// Moves the wave along its local axis by speed each step. Once its local coordinate passes
        /// the target point's, it calls SetDirection2 to snap there and choose the next target. A
        /// wave with speed within 0.0001 of zero stays put until SetDirection is called again.
        /// </summary>
        public void Run(List<List<Vector3>> gridVector, List<List<Vector3>> gridLocalVector, int maxZ)
        {
            if (Mathf.Abs(speed) > 0.0001f)
            {
                if (type == 0)
                {
                    gameObject.transform.Translate(Vector3.left * speed * Time.deltaTime);

                    // The checks imply that negative speed moves toward higher local x and
                    // positive speed toward lower; the test matching the sign detects passing the
                    // target.
                    if (speed < 0)
                    {
                        if (gameObject.transform.localPosition.x > gridLocalVector[y][moveTarget].x)
                        {
                            SetDirection2(gridVector, gridLocalVector, maxZ);
                        }
                    }
                    else if (speed > 0)
                    {
                        if (gameObject.transform.localPosition.x < gridLocalVector[y][moveTarget].x)
                        {
                            SetDirection2(gridVector, gridLocalVector, maxZ);
                        }
                    }
                }
                else
                {
                    gameObject.transform.Translate(Vector3.forward * speed * Time.deltaTime);

                    if (speed < 0)
                    {
                        if (gameObject.transform.localPosition.z > gridLocalVector[moveTarget][y].z)
                        {
                            SetDirection2(gridVector, gridLocalVector, maxZ);
                        }
                    }
                    else if (speed > 0)
                    {
                        if (gameObject.transform.localPosition.z < gridLocalVector[moveTarget][y].z)
                        {
                            SetDirection2(gridVector, gridLocalVector, maxZ);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Indexed [row][column]. Rows are 0.5 apart along local z and columns 0.5 apart along local x.
    /// </summary>
    private List<List<GameObject>> gridObject = new List<List<GameObject>>();
    private List<List<Vector3>> gridVector = new List<List<Vector3>>();
    private List<List<Vector3>> gridLocalVector = new List<List<Vector3>>();
    /// <summary>
    /// The odd count gives a center column at index 6, which sits at the ball's local x = 0.
    /// </summary>
    private int cntX = 13; 
    /// <summary>
    /// Only the first maxZ rows are shown.
    /// </summary>
    private int cntZ = 39;

    private List<LineRenderer> lineRendererX = new List<LineRenderer>();
    private List<LineRenderer> lineRendererZ = new List<LineRenderer>();
    private Color lineColor = new Color(0, 0, 0, 0.17f);
    private Material lineMaterial;
    /// <summary>
    /// Rows in use: (int)holeDistance*2 + 5, capped at cntZ.
    /// </summary>
    private int maxZ;
    /// <summary>
    /// Gates wave motion in FixedUpdate and is cleared while SetGrid rewrites the lattice.
    /// </summary>
    private bool bShowWave = false;

    /// <summary>
    /// waveX[k] holds the row waves of row 2k, and waveZ[k] holds the column waves of column 2k.
    /// </summary>
    private List<List<WaveObject>> waveX = new List<List<WaveObject>>();
    private List<List<WaveObject>> waveZ = new List<List<WaveObject>>();
    private GameObject wavePrefabX;
    private GameObject wavePrefabZ;
    private Material waveMaterialX;
    private Material waveMaterialZ;
    private bool bFirst = true;
    void Start()
    {
    }

    /// <summary>
    /// Run is called on every wave, whether active or hidden.
    /// </summary>
    void FixedUpdate()
    {
        if (bShowWave)
        {
            for (int i = 0; i < waveX.Count; i++)
            {
                for (int j = 0; j < waveX[i].Count; j++)
                {
                    waveX[i][j].Run(gridVector, gridLocalVector, maxZ);
                }
            }
            for (int i = 0; i < waveZ.Count; i++)
            {
                for (int j = 0; j < waveZ[i].Count; j++)
                {
                    waveZ[i][j].Run(gridVector, gridLocalVector, maxZ);
                }
            }
        }
    }

    /// <summary>
    /// Saved so Repeat can re-run SetGrid with the same inputs.
    /// </summary>
    private Transform _ball;
    private float _holeDistance;
    /// <summary>
    /// Re-samples the lattice five seconds after each InitGrid or SetGrid. Because SetGrid restarts
    /// this coroutine, the refresh repeats until StopGrid.
    /// </summary>
    IEnumerator Repeat()
    {
        yield return new WaitForSeconds(5);
        SetGrid(_ball, _holeDistance);
    }

    /// <summary>
    /// Returns a negative offset that brings a point from its height down to 0.02 above whatever
    /// lies below it. If nothing is below, it returns -3, undoing the callers' 3-unit lift.
    /// </summary>
    private float GreenRayGap(Transform tr)
    {
        Vector3 dir = tr.TransformDirection(Vector3.down);
        RaycastHit hit;
        if (Physics.Raycast(tr.position, dir, out hit, Mathf.Infinity))
        {
            return -(hit.distance - 0.02f);
        }
        else
        {
            return -3;
        }
    }

	/// <summary>
	/// Builds all objects once. SetGrid indexes the lists made here, so InitGrid must come first.
	/// Resources load only on the first call.
	/// </summary>
	public void InitGrid(Transform ball, float holeDistance)
    {
        if (lineMaterial == null)
        {
            lineMaterial = Resources.Load("Material/LineMaterial") as Material;
        }

        if (wavePrefabX == null)
        {
            wavePrefabX = Resources.Load("Prefab/GridWaveX") as GameObject;
        }
        if (waveMaterialX == null)
        {
            waveMaterialX = Resources.Load("Material/GridWaveMaterialX") as Material;
        }

        if (wavePrefabZ == null)
        {
            wavePrefabZ = Resources.Load("Prefab/GridWaveZ") as GameObject;
        }
        if (waveMaterialZ == null)
        {
            waveMaterialZ = Resources.Load("Material/GridWaveMaterialZ") as Material;
        }

        float zSize = 0.5f;
        float xSize = 0.5f;

        Vector3 pos = ball.position;
        Vector3 rot = ball.rotation.eulerAngles;

        // The lattice lives in the ball's frame: each point copies this pose before being offset
        // by gp.
        transform.position = ball.transform.position;
        transform.rotation = ball.transform.rotation;

        _ball = ball;
        _holeDistance = holeDistance;

        GameObject gobj;
        LineRenderer lr;

        Vector3 gp = Vector3.zero;
        // The first point has x = -(0.5×13×0.5 - 0.25) = -3.0, so the 13 columns span -3.0 to 3.0,
        // at y 0.5 and z 0.05.
        gp += new Vector3(-(xSize * cntX * 0.5f - xSize * 0.5f), 0.5f, 0.05f);

        // The int cast applies before doubling. holeDistance 7.8 gives 7×2+5 = 19 rows; 20 gives
        // 45, which is capped to 39.
        maxZ = (int)holeDistance * 2 + 5;
        if (maxZ > cntZ)
            maxZ = cntZ;

        float lastY = 0;
        float gap;
        int center = (cntX - 1) / 2;
        for (int i = 0; i < cntZ; i++)
        {
            List<GameObject> gridObj = new List<GameObject>();
            List<Vector3> gridVec = new List<Vector3>();
            List<Vector3> gridLocVec = new List<Vector3>();
            Vector3 rowStart = gp;

            for (int j = 0; j < cntX; j++)
            {
                // Even rows hold row-wave meshes at odd columns, and odd rows hold column-wave
                // meshes at even columns; every other point is an empty marker. Meshes grow with
                // the row index, by 5% per row for X waves and 10% per row for Z waves.
                int rowParity = i % 2;
                int colParity = j % 2;
                if (rowParity == 0 && colParity == 1)
                {
                    gobj = Instantiate(wavePrefabX);
               
                    MeshRenderer waveRenderer = gobj.GetComponent<MeshRenderer>();
                    waveRenderer.material = waveMaterialX;

                    gobj.transform.localScale = gobj.transform.localScale * (1f + (i * 0.05f));
                    gobj.SetActive(false);
                }
                else if (rowParity == 1 && colParity == 0)
                {
                    gobj = Instantiate(wavePrefabZ);
                 
                    MeshRenderer waveRenderer = gobj.GetComponent<MeshRenderer>();
                    waveRenderer.material = waveMaterialZ;
                    gobj.transform.localScale = gobj.transform.localScale * (1f + (i * 0.1f));

                    gobj.SetActive(false);
                }
                else
                {
                    gobj = new GameObject();
                }

                gobj.transform.name = string.Format("pos_{0}_{1}", j, i);
                gobj.transform.position = this.transform.position;
                gobj.transform.parent = this.transform;
                gobj.transform.rotation = this.transform.rotation;
                // Translate uses the object's own axes, which match this transform's, so gp acts
                // as a local offset.
                gobj.transform.Translate(gp);

                // Lifting by 3 first lets the downward ray start above the surface it should hit.
                gobj.transform.Translate(new Vector3(0, 3, 0));
                gap = GreenRayGap(gobj.transform);
                
                float newy = gobj.transform.localPosition.y + gap;
                // The center column may not drop more than 0.3 below the point just before it in
                // the same row, since lastY is updated every column. With a neighbour at 0.10 and
                // a raw center of -0.40 the drop is -0.50, so the center takes 0.10.
                if(j == center)
                {
                    if(newy - lastY < -0.3f)
                    {
                        newy = lastY;
                    }
                    
                } 
                Vector3 localP = new Vector3(gobj.transform.localPosition.x, newy, gobj.transform.localPosition.z);
                
                gobj.transform.localPosition = localP;
                lastY = newy;

                gridObj.Add(gobj);
                // World positions serve wave aiming and height differences; local positions serve
                // snapping and the passing tests.
                gridVec.Add(gobj.transform.position);
                gridLocVec.Add(gobj.transform.localPosition);
                gp += new Vector3(xSize, 0, 0);
            }

            gridObject.Add(gridObj);
            gridVector.Add(gridVec);
            gridLocalVector.Add(gridLocVec);
            gp = rowStart;
            gp += new Vector3(0, 0, zSize);
        }

        // Row waves sit at odd columns on even rows, and only rows below maxZ are shown.
        for (int i = 0; i < cntZ; i++)
        {
            List<WaveObject> wo = new List<WaveObject>();

            for (int j = 0; j < cntX; j++)
            {
                if (i % 2 == 0 && j % 2 == 1)
                {
                    WaveObject wave = new WaveObject(0, j, i, gridObject[i][j]);
                    wave.SetDirection(gridVector);
                    wo.Add(wave);
                    
                    if (i < maxZ)
                        wave.SetActive(true);
                }
            }
            // Only even rows are added, so waveX[k] is row 2k with six waves.
            if(i % 2 == 0)
                waveX.Add(wo);
        }

        for (int i = 0; i < cntX; i++)
        {
            List<WaveObject> wo = new List<WaveObject>();

            for (int j = 0; j < cntZ; j++)
            {
                // Here i is a column and j is a row: column waves sit on odd rows of even columns
                // and are hidden from row maxZ onward. waveZ[k] is column 2k with 19 waves.
                if (i % 2 == 0 && j % 2 == 1)
                {
                    WaveObject wave = new WaveObject(1, j, i, gridObject[j][i]);
                    wave.SetDirection(gridVector);
                    wo.Add(wave);
                    if (j < maxZ)
                        wave.SetActive(true);
                }
            }
            if (i % 2 == 0)
                waveZ.Add(wo);
        }

        // One line per row through its 13 points, 0.001 wider for each row. Odd rows and rows from
        // maxZ onward are disabled.
        for (int i = 0; i < cntZ; i++)
        {
            gobj = new GameObject();
            gobj.name = string.Format("LineRendererX {0}", i + 1);
            gobj.transform.position = this.transform.position;
            gobj.transform.rotation = this.transform.rotation;
            gobj.transform.parent = this.transform;
            lr = gobj.AddComponent<LineRenderer>();
            lr.material = lineMaterial;
            lr.useWorldSpace = false; //이걸 안하면 LineRenderer의 초기 좌표에서부터 최종좌표까지 그려지는 선인데 localPosition에 부모의 트랜스폼이 자동으로 반영되어서 그려짐
            lr.SetColors(lineColor, lineColor);
            float width = 0.02f + i * 0.001f;
            lr.SetWidth(width, width);
            lr.SetVertexCount(cntX);
            for (int j = 0; j < cntX; j++)
            {
                lr.SetPosition(j, gridObject[i][j].transform.localPosition);
            }
            lineRendererX.Add(lr);

            if (i >= maxZ)
            {
                lr.enabled = false;
            }
            else if (i % 2 == 1)
            {
                lr.enabled = false;
            }
        }

        // One line per column through rows 0 to maxZ-1, tapering in width from 0.01 to 0.06. Odd
        // columns stay disabled for good, because SetGrid only refits Z lines that are enabled.
        int vertexCount = maxZ;
        for (int i = 0; i < cntX; i++)
        {
            gobj = new GameObject();
            gobj.name = string.Format("LineRendererZ {0}", i + 1);
            gobj.transform.position = this.transform.position;
            gobj.transform.rotation = this.transform.rotation;
            gobj.transform.parent = this.transform;
            lr = gobj.AddComponent<LineRenderer>();
            lr.material = lineMaterial;
            lr.useWorldSpace = false; //이걸 안하면 LineRenderer의 초기 좌표에서부터 최종좌표까지 그려지는 선인데 localPosition에 부모의 트랜스폼이 자동으로 반영되어서 그려짐
            lr.SetColors(lineColor, lineColor);
            lr.SetWidth(0.01f, 0.06f);
            lr.SetVertexCount(vertexCount);
            for (int j = 0; j < vertexCount; j++)
            {
                if (j >= maxZ)
                {
                    lr.SetPosition(j, gridObject[maxZ][i].transform.localPosition);
                }
                else
                {
                    lr.SetPosition(j, gridObject[j][i].transform.localPosition);
                }
            }
            lineRendererZ.Add(lr);

            if (i % 2 == 1)
            {
                lr.enabled = false;
            }
        }

        // Starts wave motion and the five-second refresh.
        bShowWave = true;

        StartCoroutine("Repeat");
    }

    /// <summary>
    /// Moves the lattice to the ball and re-samples heights for rows 0 to maxZ, reusing the objects
    /// from InitGrid. Motion and the refresh pause during the rewrite; afterwards directions, lines
    /// and wave visibility are rebuilt.
    /// </summary>
    public void SetGrid(Transform ball, float holeDistance)
    {
        // The string form is needed to stop a coroutine that was started by name.
        StopCoroutine("Repeat");
        bShowWave = false;

        transform.rotation = ball.transform.rotation;
        transform.position = ball.transform.position;

        _ball = ball;
        _holeDistance = holeDistance;
       
        maxZ = (int)holeDistance * 2 + 5;
        if (maxZ > cntZ)
            maxZ = cntZ;

        

        GameObject gobj;
        LineRenderer lr;

        // half maps maxZ onto wave list indices. With maxZ 19, half is 9, so row waves on rows 0
        // to 18 (indices 0 to 9) and column waves on rows 1 to 17 (indices 0 to 8) are shown.
        int half = maxZ / 2;

        bool visible = false;
        for (int i = 0; i < waveX.Count; i++)
        {
            visible = false;
            if (i <= half)
            {
                visible = true;
            }
            for (int j = 0; j < waveX[i].Count; j++)
            {
                waveX[i][j].SetActive(visible);
                // Restores the pose recorded when the wave was made, so wave points are re-sampled
                // from their InitGrid spot rather than from wherever they rolled.
                waveX[i][j].InitPosition();
            }
        }

        for (int i = 0; i < waveZ.Count; i++)
        {
            for (int j = 0; j < waveZ[i].Count; j++)
            {
                visible = false;
                if (j < half)
                {
                    visible = true;
                }
                waveZ[i][j].SetActive(visible);
                waveZ[i][j].InitPosition();
            }
        }

        float lastY = 0;
        float gap;
        int center = (cntX - 1) / 2;
        for (int i = 0; i < gridObject.Count; i++)
        {
            for (int j = 0; j < gridObject[i].Count; j++)
            {
                gobj = gridObject[i][j];
                // Each point rises 3 from its current local spot and is dropped to the ground
                // again, as in InitGrid.
                gobj.transform.Translate(new Vector3(0, 3, 0));
                gap = GreenRayGap(gobj.transform);
                float ty = gobj.transform.localPosition.y + gap;
                if (j == center)
                {
                    if (ty - lastY < -0.3f)
                    {
                        ty = lastY;
                    }

                }
                gobj.transform.localPosition = new Vector3(gobj.transform.localPosition.x, ty, gobj.transform.localPosition.z);
                // Both position tables are refreshed here because wave aiming and passing tests
                // read them.
                gridVector[i][j] = gobj.transform.position;
                gridLocalVector[i][j] = gobj.transform.localPosition;
                lastY = ty;
                
            }

            // Rows beyond maxZ keep their earlier heights. The last row sampled is maxZ, or cntZ-1
            // when maxZ is capped.
            if (i == maxZ)
                break;
        }

        for (int i = 0; i < waveX.Count; i++)
        {
            for (int j = 0; j < waveX[i].Count; j++)
            {
                // Directions are recomputed from the new heights only after every point has been
                // placed.
                waveX[i][j].SetDirection(gridVector);
            }
        }
        for (int i = 0; i < waveZ.Count; i++)
        {
            for (int j = 0; j < waveZ[i].Count; j++)
            {
                waveZ[i][j].SetDirection(gridVector);
            }
        }

        // Row lines get fresh vertices only when enabled, which means even rows below maxZ.
        for (int i = 0; i < cntZ; i++)
        {
            lr = lineRendererX[i];
            if (i >= maxZ)
            {
                lr.enabled = false;
            }
            else if (i % 2 == 1)
            {
                lr.enabled = false;
            }
            else
            {
                for (int j = 0; j < cntX; j++)
                {
                    lr.SetPosition(j, gridObject[i][j].transform.localPosition);
                }
                lr.enabled = true;
            }
        }

        int vertexCount = maxZ;
        for (int i = 0; i < cntX; i++)
        {
            lr = lineRendererZ[i];
            // Only even-column lines are enabled, so only they are refitted to the first maxZ
            // rows.
            if (lr.enabled)
            {
                lr.SetVertexCount(vertexCount);
                for (int j = 0; j < vertexCount; j++)
                {
                    if (j >= maxZ)
                    {
                        // This branch is unreachable while vertexCount equals maxZ. It would clamp extra
                        // vertices to row maxZ.
                        lr.SetPosition(j, gridObject[maxZ][i].transform.localPosition);
                    }
                    else
                    {
                        lr.SetPosition(j, gridObject[j][i].transform.localPosition);
                    }
                }
            }
        }

        bShowWave = true;

        StartCoroutine("Repeat");
    }

    /// <summary>
    /// Freezes waves where they are and cancels the refresh, without hiding anything.
    /// </summary>
    public void StopGrid()
    {
        bShowWave = false;
        StopCoroutine("Repeat");
    }
}
