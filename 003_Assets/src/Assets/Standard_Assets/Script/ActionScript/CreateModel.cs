using UnityEngine;

/**
 * @ingroup GSF
 * Opera action: creates the named model (an AssetModel asset) at the actor's position and rotation.
 */
public class CreateModel : ActionAdapter
{
    public string modelName;

    public CreateModel(string name)
    {
        modelName = name;
    }

    public override void Act(CharacterMotor motor)
    {
        Object original = AssetModel.Instance.GetAsset(modelName);
        if (original == null)
            Debug.LogError("Model not found: " + modelName);
        else
            Object.Instantiate(original, motor.transform.position, motor.transform.rotation);

        complete = true;
        foreach (ActionComplete handler in handlerList)
            handler(this);
    }
}
