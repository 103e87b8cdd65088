/*
 * Pins a spark object to the Spine bone "e" each frame, and on PlayDestroyEffect plays a sound,
 * runs the "exp" animation once and removes the spark. Without sparkPrefab the component is
 * disabled, so Update never reads an unset bone.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class ExplosiveGraphicPresenter : MonoBehaviour {
    [SerializeField]
    private ParticleSystem sparkParticlePrefab;

    [SerializeField]
    private Transform sparkPrefab;

    private GameObject sparkGameObject;

    private SkeletonGraphic graphic;
    private Bone bone;
    private Transform graphicTransform, sparkTransform;
    private Vector3 bonePosition;
    private AudioSource myAudioSource;

    void Awake() {
        graphic = GetComponent<SkeletonGraphic>();

        if (sparkPrefab) {
            sparkTransform = Instantiate(sparkPrefab, transform);
            bone = graphic.Skeleton.FindBone("e");
            graphicTransform = graphic.transform;
        }
        else {
            enabled = false;
        }

        myAudioSource = GetComponent<AudioSource>();
    }

    void Update() {
        // Scales the bone's world coordinates by 95 into the graphic's local space, then
        // TransformPoint turns the result into a world position.
        bonePosition.x = bone.worldX * 95;
        bonePosition.y = bone.worldY * 95;
        sparkTransform.position = graphicTransform.TransformPoint(bonePosition);
    }

    public void PlayDestroyEffect() {
        myAudioSource.Play();
        graphic.AnimationState.SetAnimation(0, "exp", false);

        // sparkTransform is null when no prefab was set.
        if (sparkTransform) {
            Destroy(sparkTransform.gameObject);

            enabled = false;
        }
    }
}
