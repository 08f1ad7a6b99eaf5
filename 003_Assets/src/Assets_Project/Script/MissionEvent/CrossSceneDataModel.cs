using System.Collections.Generic;

// Lives across scene loads: carries the battle input from the UI scene to the battle scene and the battle result back
public class CrossSceneDataModel
{
    private static CrossSceneDataModel m_Instance;

    public static CrossSceneDataModel Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new CrossSceneDataModel();
            }
            return m_Instance;
        }
    }

    public Dictionary<string, object> objectTable = new Dictionary<string, object>();
    public Dictionary<string, int> intTable = new Dictionary<string, int>();
    public Dictionary<string, string> stringTable = new Dictionary<string, string>();

    private CrossSceneDataModel()
    {
    }
}
