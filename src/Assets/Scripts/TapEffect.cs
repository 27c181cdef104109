/*
 * Each frame, when the first touch begins, both particle systems move to the touched world point
 * and emit 1 and 5 particles.
 */
using UnityEngine;

public class TapEffect: MonoBehaviour
{
    [SerializeField]
    ParticleSystem tapEffect_01 = null;
    [SerializeField]
    ParticleSystem tapEffect_02 = null;
    [SerializeField]
    Camera _camera = null;
    void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Began)
            {
                // ScreenToWorldPoint reads z as distance from the camera; the forward*10 offset
                // makes it 10 for an unrotated camera.
                Vector3 pos = _camera.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, 0f) + _camera.transform.forward * 10f);
                tapEffect_01.transform.position = pos;
                tapEffect_02.transform.position = pos;

                tapEffect_01.Emit(1);
                tapEffect_02.Emit(5);
            }
        }
    }
}
