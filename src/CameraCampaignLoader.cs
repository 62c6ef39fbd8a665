/*
 * Streams pieces of the world map into World_Base as the camera moves, and only while World_Base
 * is the active scene. Start splits the map bounds into a grid of cells. Each frame, Update tests
 * every cell against the camera rectangle, marks any matching unloaded cell and starts a coroutine
 * that loads that cell's scene additively. Loads queue on the shared async handle, and Update
 * allows activation once sceneLoadedInBackground is raised.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class CameraCampaignLoader : MonoBehaviour
{
    /// <summary>
    ///ԵՒս 2 սցենա-ներ որոնք պետք է միացնել այսինքն կարա լինի up կողմի scene-երը որը կարող է լինի 1-ը կամ 2
    /// </summary>

    private bool sceneLoadedInBackground = false;

    /// <summary>
    /// Shared by the load coroutines and Update. A new load waits until the previous handle reports
    /// isDone before replacing it.
    /// </summary>
    private AsyncOperation async = null;

    private CampaignMapUnity map;

    //Որքան սցենաների միջև տարածված
    public int SceneDevisionAmountY = 4;
    public int SceneDevisionAmountX = 1;

    //scene լոդ անելու տարածություն camera-ի կուրրենտ դիրքից
    public int loadStartOffset = 20;

    //Սցենայի տարրածություն Y  և X
    private float sceneSizeY;
    private float sceneSizeX;

    //Սցենայի լոդ անելու լոգիկան
    private bool[,] sceneLoaded;

    //Camera ի սահմանները
    private float cameraSize;
    private float cameraLowerBound;
    private float cameraUpperBound;
    private float cameraLeftBound;
    private float cameraRightBound;

    void Start()
    {
        if (SceneManager.GetActiveScene().name.Equals("World_Base"))
        {
            map = CampaignMapUnity.GetInstance();

            if (SceneDevisionAmountY != 1)
            {
                // Cell height is the map span divided by the row count. For example, bounds y from
                // -40 to 40 with 4 rows give (40 + 40) / 4 = 20.
                sceneSizeY = (map.GetBounds().max.y + Mathf.Abs(map.GetBounds().min.y)) / SceneDevisionAmountY;
            }
            else
            {
                sceneSizeY = map.GetBounds().max.y + Mathf.Abs(map.GetBounds().min.y);
            }

            if (SceneDevisionAmountX != 1)
            {
                sceneSizeX = (map.GetBounds().max.x + Mathf.Abs(map.GetBounds().min.x)) / SceneDevisionAmountX;
            }
            else
            {
                sceneSizeX = map.GetBounds().max.x + Mathf.Abs(map.GetBounds().min.x);
            }

            Mathf.Abs(sceneSizeY);
            Mathf.Abs(sceneSizeX);

            sceneLoaded = new bool[SceneDevisionAmountX + 1, SceneDevisionAmountY + 1];
            MarkAllScenesNotLoaded();
        }

    }

    void Update()
    {
        if (SceneManager.GetActiveScene().name.Equals("World_Base"))
        {
            LoadAnimationsOnWorldMap();

            if (sceneLoadedInBackground)
            {
                if (async != null)
                {
                    sceneLoadedInBackground = false;
                    // A coroutine runs synchronously up to its first yield, so a load started
                    // earlier in this same Update has already raised the flag. Activation is
                    // therefore permitted in the frame the load begins.
                    async.allowSceneActivation = true;
                }
            }
        }
    }

    /// <summary>
    /// Sceneի background load
    /// </summary>
    /// <param name="sceneIndex"></param>
    /// <returns></returns>
    IEnumerator LoadSceneInBackground(int sceneIndex)
    {
        // Each queued request starts only after the current handle is done, so loads run one after
        // another.
        while (async != null && !async.isDone)
        {
            yield return null;
        }
        async = null;

        Debug.Log(">> Scene: " + sceneIndex + " background load start <<");

        async = SceneManager.LoadSceneAsync(sceneIndex, LoadSceneMode.Additive);
        // With activation off, Unity holds progress at 0.9 until allowSceneActivation is set,
        // which is why the wait below stops at 0.9.
        async.allowSceneActivation = false;

        sceneLoadedInBackground = true;

        while (async.progress < 0.9f)
        {
            yield return null;
        }

        Debug.Log(">> Scene " + sceneIndex + " background load stop <<");

        yield return async;
    }

    /// <summary>
    /// Sceneի background load
    /// </summary>
    /// <param name="sceneName"></param>
    /// <returns></returns>
    IEnumerator LoadSceneInBackground(string sceneName)
    {
        while (async != null && !async.isDone)
        {
            yield return null;
        }
        async = null;

        Debug.Log(">> Scene: " + sceneName + " background load start <<");

        async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        async.allowSceneActivation = false;

        sceneLoadedInBackground = true;

        while (async.progress < 0.9f)
        {
            yield return null;
        }

        Debug.Log(">> Scene " + sceneName + " background load stop <<");

        yield return async;
    }

    /// <summary>
    /// World_Base scene-ի animation համար
    /// </summary>
    public void LoadAnimationsOnWorldMap()
    {
        // The camera rectangle is the position plus and minus half the orthographic size on both
        // axes. For example, size 10 at (0, 50) gives y from 45 to 55 and x from -5 to 5.
        cameraSize = gameObject.GetComponent<Camera>().orthographicSize;
        cameraLowerBound = transform.position.y - cameraSize / 2;
        cameraUpperBound = transform.position.y + cameraSize / 2;
        cameraLeftBound = transform.position.x - cameraSize / 2;
        cameraRightBound = transform.position.x + cameraSize / 2;

        for (int i = 0; i < SceneDevisionAmountX; i++)
        {
            for (int h = 0; h < SceneDevisionAmountY; h++)
            {
                //Սցենայի մեկնարկային կետը, որը կախված է minY-ից կամ scene-ի մեծությունից
                float sceneLowerBound = h * sceneSizeY + map.GetBounds().min.y;
                //Սցենայի ավարտի կետը
                float sceneUpperBound = (h + 1) * sceneSizeY + map.GetBounds().min.y;

                //Սցենայի մեկնարկային կետը, որը կախված է minXy-ից կամ scene-ի մեծությունից
                float sceneLeftBound = i * sceneSizeX + map.GetBounds().min.x;
                //Սցենայի ավարտի կետը
                float sceneRighttBound = (i + 1) * sceneSizeX + map.GetBounds().min.x;

                // Single column: any overlapping cell loads, with its lower edge pulled down by
                // loadStartOffset. For example, offset 20, a cell starting at 0 and a camera top
                // of -15 give -20 <= -15, so it loads. When both counts are 1, this branch is
                // used.
                if (SceneDevisionAmountX == 1)
                {
                    if ((sceneLowerBound - loadStartOffset) <= cameraUpperBound && sceneUpperBound >= cameraLowerBound && sceneRighttBound >= cameraLeftBound && sceneLeftBound <= cameraRightBound && !sceneLoaded[i, h])
                    {
                        LoadScene(i, h);
                    }
                }
                else if (SceneDevisionAmountY == 1)
                {
                    // Single row: the camera must lie wholly inside the cell, with the cell's
                    // right edge shrunk by loadStartOffset.
                    if (sceneLowerBound <= cameraLowerBound && cameraUpperBound <= sceneUpperBound && sceneLeftBound <= cameraLeftBound && cameraRightBound <= (sceneRighttBound - loadStartOffset) && !sceneLoaded[i, h])
                    {
                        LoadScene(i, h);
                    }
                }
                else
                {
                    // Grid: the same containment test, with both the top and right edges shrunk by
                    // loadStartOffset.
                    if (sceneLowerBound <= cameraLowerBound && cameraUpperBound <= (sceneUpperBound - loadStartOffset) && sceneLeftBound <= cameraLeftBound && cameraRightBound <= (sceneRighttBound - loadStartOffset) && !sceneLoaded[i, h])
                    {
                        LoadScene(i, h);
                    }
                }
            }
        }
    }

    public void LoadScene(int x, int y)
    {
        // Marked before the coroutine starts, so the test above never requests the same cell
        // twice. Only Start clears these flags.
        sceneLoaded[x, y] = true;

        // Cell (0, 2) loads the scene named World_0_2.
        StartCoroutine(LoadSceneInBackground(CreateSceneName(x + "_" + y)));
    }

    public string CreateSceneName(int sceneNumber)
    {
        return "World_" + sceneNumber;
    }

    public string CreateSceneName(string sceneNumber)
    {
        return "World_" + sceneNumber;
    }

    private void MarkAllScenesNotLoaded()
    {
        for (int i = 0; i <= SceneDevisionAmountX; i++)
        {
            for (int h = 0; h <= SceneDevisionAmountY; h++)
            {
                sceneLoaded[i, h] = false;
            }
        }
    }
}
