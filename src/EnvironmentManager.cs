using UnityEngine;

/// <summary>
/// Keeps the space backdrop (distant stars, dust) centred under the game camera, so the player never
/// reaches it. GameManager calls OrderedUpdate after the camera has moved.
/// </summary>
public class EnvironmentManager : Manager<EnvironmentManager>
{
    /// <summary>
    /// Root of the backdrop objects; it keeps its height and follows the camera across the plane.
    /// </summary>
    public Transform backdrop;

    public void OrderedUpdate()
    {
        CameraController cameraController = Manager<Player>.Instance.cameraController;
        if (backdrop == null || cameraController == null || cameraController.gameCamera == null)
        {
            return;
        }

        Vector3 cameraPosition = cameraController.gameCamera.transform.position;
        backdrop.position = new Vector3(cameraPosition.x, backdrop.position.y, cameraPosition.z);
    }
}
