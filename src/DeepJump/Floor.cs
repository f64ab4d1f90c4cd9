/*
 * Controls one floor piece. Awake caches the tile renderers, platform renderers and perfect-point
 * markers by child name; Activate brings the floor into play with springs, a wall or a button
 * lock; Blow breaks it apart with physics. A floor with a button stays locked, with its tile and
 * perfect colliders off, until Unlock turns them back on and raises the springs. Rotation is
 * stored as a step count times Game_Controller.angleUnit, and Get_Points returns world positions
 * built from the GizmoPoint on the same object.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using DG.Tweening;
namespace DeepJump
{
    public class Floor : MonoBehaviour
    {
        [SerializeField]
        private FloorType floorType;
        [SerializeField]
        private int size;

        [Space(10)]
        [SerializeField]
        private bool hasWall;
        [SerializeField]
        private bool leftSide;

        [Space(10)]
        [SerializeField]
        private bool hasButton;

        [SerializeField]
        private float height = 0.06f;
        private float rotOffset;

        private Transform trVisual, trColl, trFX;
        private MeshRenderer[] mRendTiles, mRendPlatforms;
        private Transform[] trPerfectPoints;

        //BONUS
        public Chest chest;
        private bool locked;


        private void Awake()
        {
            // Children are found by name, so the prefab needs Visual, Coll and FX, with tiles and
            // platforms under Visual; Awake uses Visual straight away.
            trVisual = transform.Find("Visual");
            trColl = transform.Find("Coll");
            trFX = transform.Find("FX");


            mRendTiles = new MeshRenderer[trVisual.Find("tiles").childCount];
            for (int i = 0; i < mRendTiles.Length; i++)
            {
                mRendTiles[i] = trVisual.Find("tiles").GetChild(i).GetComponent<MeshRenderer>();
            }

            mRendPlatforms = new MeshRenderer[trVisual.Find("platforms").childCount];
            for (int i = 0; i < mRendPlatforms.Length; i++)
            {
                mRendPlatforms[i] = trVisual.Find("platforms").GetChild(i).GetComponent<MeshRenderer>();
            }

            //PERFECT POINTS
            trPerfectPoints = new Transform[mRendTiles.Length];
            // Each tile needs a child named point with a SpriteRenderer, and that marker starts
            // hidden.
            for (int i = 0; i < trPerfectPoints.Length; i++)
            {
                trPerfectPoints[i] = mRendTiles[i].transform.Find("point");
                trPerfectPoints[i].GetComponent<SpriteRenderer>().enabled = false;
            }

        }

        public void Activate()
        {

            for (int i = 0; i < mRendTiles.Length; i++)
            {
                mRendTiles[i].gameObject.layer = LayerMask.NameToLayer("Default");
            }
            for (int i = 0; i < mRendPlatforms.Length; i++)
            {
                mRendPlatforms[i].gameObject.layer = LayerMask.NameToLayer("Default");
            }


            // A floor with a button keeps its springs down until Unlock; without one, or in
            // perfect mode where the lock is skipped, the springs pop up at once.
            if (!hasButton || Game_Controller.instance.InPerfect())
            {
                ActivateSpring();
            }
            // In perfect mode the wall is skipped, just as the button lock is.
            if (hasWall && !Game_Controller.instance.InPerfect())
            {
                trVisual.Find("Wall").gameObject.SetActive(true);
                trVisual.Find("Wall").DOScale(1, 0.3f).SetEase(Ease.OutBack).SetDelay(0.1f);
                trColl.Find("collWall").GetComponent<Collider>().enabled = true;
            }

            if (hasButton && !Game_Controller.instance.InPerfect())
            {
                // While the floor is locked, only collButton collides; collTile and collPerfect
                // stay off until Unlock turns them on.
                locked = true;
                trVisual.Find("button").gameObject.SetActive(true);
                trVisual.Find("button").DOScaleY(1.25f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.1f);

                trVisual.Find("lock").gameObject.SetActive(true);
                trVisual.Find("lock").Find("content").DOScale(1, 0.3f).SetEase(Ease.OutBack).SetDelay(0.1f);

                trColl.Find("collButton").GetComponent<Collider>().enabled = true;
                trColl.Find("collTile").GetComponent<Collider>().enabled = false;
                trColl.Find("collPerfect").GetComponent<Collider>().enabled = false;

                Transform trArrow = trVisual.Find("button").Find("arrow");
                // The arrow bobs 0.1 in local y forever; Blow hides it along with the button.
                trArrow.DOLocalMoveY(0.1f, 0.3f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

            }

        }
        public void Set_RotationOffset(int _step)
        {
            // The floor turns by minus step times angleUnit about y; if angleUnit were 30, step 2
            // would give -60 degrees. Resetting the angles to zero first keeps repeated calls from
            // adding up.
            rotOffset = _step * Game_Controller.angleUnit;
            transform.localEulerAngles = Vector3.zero;
            transform.localEulerAngles -= new Vector3(0, rotOffset, 0);

        }

        public void Set_RotationOffsetWorld(int _step)
        {
            rotOffset = _step * Game_Controller.angleUnit;
            // Works like Set_RotationOffset but in world space, so the parent's rotation is
            // ignored.
            transform.eulerAngles = Vector3.zero;
            transform.eulerAngles -= new Vector3(0, rotOffset, 0);

        }

        public void Set_PlatformColor(ColorData _colorData)
        {
            for (int i = 0; i < mRendPlatforms.Length; i++)
            {
                // Every platform gets the same chest-floor material from Color_Controller.
                mRendPlatforms[i].material = Color_Controller.instance.Get_MatFLoorChest();
            }
        }

        public void Reset_Rotation()
        {
            // Only the transform turns back, after a 0.2 s delay; rotOffset keeps its value, so
            // Get_RotationStep still reports the old step.
            transform.DORotate(Vector3.zero, 0.3f).SetEase(Ease.OutCubic).SetDelay(0.2f);
        }

        public void Blow()
        {
            // Turning off the Coll root removes every collider at once.
            trColl.gameObject.SetActive(false);
            for (int i = 0; i < mRendPlatforms.Length; i++)
            {
                // Each platform is pushed with a force of 150 from its own centre toward its first
                // child, plus 200 upward, so every platform needs a child and a Rigidbody.
                Vector3 vDMG = mRendPlatforms[i].transform.GetChild(0).position;
                Vector3 vDir = vDMG - mRendPlatforms[i].transform.position;

                Rigidbody ribody = mRendPlatforms[i].GetComponent<Rigidbody>();
                ribody.isKinematic = false;
                ribody.AddForce(vDir.normalized * 150);
                ribody.AddForce(Vector3.up * 200);
            }
            for (int i = 0; i < mRendTiles.Length; i++)
            {
                mRendTiles[i].gameObject.SetActive(false);

            }
            if (hasWall)
            {
                trVisual.Find("Wall").gameObject.SetActive(false);
            }
            if (hasButton)
            {
                trVisual.Find("button").gameObject.SetActive(false);
                trVisual.Find("lock").gameObject.SetActive(false);
            }

        }

        public void Unlock()
        {
            // Reverses the button lock set in Activate: the springs rise and the tile and perfect
            // colliders come back.
            locked = false;
            ActivateSpring();
            trColl.Find("collTile").GetComponent<Collider>().enabled = true; ;
            trColl.Find("collPerfect").GetComponent<Collider>().enabled = true; ;
            Game_Controller.instance.Hide_ActiveObjects();
        }

        #region GET & SET

        public bool Has_Button()
        {
            return hasButton;
        }
        public bool Has_Wall()
        {
            return hasWall;
        }
        public bool Is_LeftSideWall()
        {
            return leftSide;
        }
        public bool IsLocked()
        {
            return locked;
        }
        public float Get_Height()
        {
            return height;
        }
        public int Get_Size()
        {
            return size;
        }
        public FloorType Get_Type()
        {
            return floorType;
        }

        public int Get_RotationStep()
        {
            // Reverses Set_RotationOffset: with angleUnit 30, a rotOffset of 60 gives step 2, and
            // the int cast truncates any fraction.
            return (int)(rotOffset / Game_Controller.angleUnit);
        }
        public Vector3 Get_LockerPos()
        {
            // Vector3.zero means there is no lock, so callers should check Has_Button first,
            // because zero can also be a real position.
            if (hasButton)
            {
                return trVisual.Find("lock").position;
            }
            else
            {
                return Vector3.zero;
            }

        }

        public List<Vector3> Get_Points()
        {
            // Each local point from GizmoPoint is turned into world space by overwriting it in the
            // list that GizmoPoint returned.
            List<Vector3> points = GetComponent<GizmoPoint>().Get_Points();
            for (int i = 0; i < points.Count; i++)
            {
                points[i] = transform.TransformPoint(points[i]);
            }
            return points;
        }

        #endregion

        #region ANIMATION & COMPONENT
        public void ActivateSpring()
        {
            for (int i = 0; i < mRendTiles.Length; i++)
            {
                // For each tile, the Inactive look is hidden and the Active one is shown; the
                // local trVisual here is the tile's tileUp, not the floor's Visual field.
                mRendTiles[i].transform.Find("Inactive").gameObject.SetActive(false);
                Transform trParent = mRendTiles[i].transform.Find("Active");
                Transform trVisual = trParent.Find("tileUp");
                trParent.gameObject.SetActive(true);
                // The springs pop up after 0.15 s with an elastic ease, and the point pulses 50
                // times at 0.3 s each, about 15 s, then stops.
                trVisual.DOLocalMoveZ(-0.0345f, 0.5f).SetEase(Ease.OutElastic, 3).SetDelay(0.15f);
                trVisual.Find("point").DOScale(0.02f, 0.3f).SetLoops(50, LoopType.Yoyo).SetEase(Ease.OutCubic);
            }
        }
        #endregion
    }
}
