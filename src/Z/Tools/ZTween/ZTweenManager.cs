/*
 * Runs tweens from a fixed pool of ZTween objects. Each public factory method packs its input (a
 * float, color, quaternion, waypoint transforms or vectors) into Vector3 values, takes a free
 * pooled tween from GetZTween and passes both to an ActivateNewZTween overload, which initializes
 * it with an action type and plays it unless isAutoPlay is false. The first request builds the
 * pool and a persistent GameObject carrying this component, whose Update advances every tween
 * listed as active and drops those that report themselves inactive. Initialize(int) changes the
 * pool size only if called before that first request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


namespace Z.Tools.ZTween
{
    /// <summary>
    /// All state is static and shared: the pool array, the linked list of active pool indices, the
    /// last index handed out, and the manager GameObject; the pool, list and object exist only
    /// after the first GetZTween call, so PauseAll, ResumeAll and DisposeAll need a tween to have
    /// been requested first.
    /// </summary>
    public class ZTweenManager : MonoBehaviour
    {

        /// <summary>
        /// the reference game object of zTweenManager
        /// </summary>
        private static GameObject goZTweenManager;

        /// <summary>
        /// flag to indicate it is first time initialized ZTween
        /// </summary>
        private static bool isInitializedZTweens;

        /// <summary>
        /// array of zTween
        /// </summary>
        private static ZTween[] zTweens;

        /// <summary>
        /// linked list of actived ZTween index in zTweens array
        /// </summary>
        private static LinkedList<int> zTweenActived;

        /// <summary>
        /// index of last actived ZTween
        /// </summary>
        private static int idxLastActivedZTween;

        /// <summary>
        /// maximum number of created ZTween class, defalt value 100.
        /// so maximum number of ZTween actived at the same time is 100.
        /// </summary>
        private static int maxZTweens = 100;

        //>>-----------------------------------------------------------------------<<  

        void Update()
        {
            // The Count check is needed because First is null on an empty list and reading its
            // Next would throw.
            if (zTweenActived.Count > 0)
            {
                LinkedListNode<int> currentNode = zTweenActived.First;
                // The next node is fetched before the current one may be removed, because a
                // removed LinkedListNode no longer reports a Next and the walk would stop early.
                LinkedListNode<int> nextNode = currentNode.Next;

                // Both deltas are read once so every tween advances by the same step this frame;
                // each tween receives both the scaled and the unscaled frame time.
                float delta = Time.deltaTime;
                float unscaledDelta = Time.unscaledDeltaTime;

                while (currentNode != null)
                {
                    int i = currentNode.Value;

                    // A finished tween is still updated if it auto-disposes; one that finished
                    // without auto-dispose is skipped but keeps its list entry, and its pool slot,
                    // for as long as it still reports itself active.
                    if (!zTweens[i].isZTweenFinished || zTweens[i].isAutoDispose)
                        zTweens[i].Update(delta, unscaledDelta);

                    // Inactive tweens leave the list, so Update stops visiting them; GetZTween
                    // decides whether a slot is free by the same flag, and appends the index again
                    // when it reuses the slot.
                    if (!zTweens[i].isZTweenActive)
                        zTweenActived.Remove(currentNode);


                    // When nextNode is null the walk ends; otherwise nextNode moves one further
                    // before the new current node is handled. Example with list 3, 7, 9: after
                    // handling 3, current becomes 7 and next becomes 9.
                    currentNode = nextNode;
                    if (nextNode != null)
                        nextNode = currentNode.Next;
                }

            }

        }


        //>>-----------------------------------------------------------------------<<        

        /// <summary>
        /// pause/freeze execution of all ZTween actived
        /// </summary>
        public static void PauseAll()
        {
            // Deactivating the manager GameObject stops Unity calling its Update, so no tween
            // advances; since Update only hands out per-frame deltas, the time spent paused is
            // never passed to any tween.
            goZTweenManager.SetActive(false);
        }

        /// <summary>
        /// resume/cancel pause/freeze execution of all ZTween actived
        /// </summary>
        public static void ResumeAll()
        {
            // Reactivating the object lets Update run again from the next frame.
            goZTweenManager.SetActive(true);
        }

        /// <summary>
        /// dispose all ZTWen actived
        /// </summary>
        public static void DisposeAll()
        {

            // Every listed tween is disposed and its index removed, whatever Dispose does with the
            // tween's own flags, so the list ends empty.
            if (zTweenActived.Count > 0)
            {

                LinkedListNode<int> currentNode = zTweenActived.First;
                // nextNode is taken before Remove, which detaches the removed node from the list.
                LinkedListNode<int> nextNode = currentNode.Next;


                while (currentNode != null)
                {
                    int i = currentNode.Value;

                    zTweens[i].Dispose();
                    zTweenActived.Remove(currentNode);


                    currentNode = nextNode;
                    if (nextNode != null)
                        nextNode = currentNode.Next;
                }
            }

            // The manager object is reactivated afterwards, so a PauseAll before DisposeAll does
            // not leave later tweens frozen.
            goZTweenManager.SetActive(true);
        }

        //>>-----------------------------------------------------------------------<<

        /// <summary>
        /// set maximum number of created ZTween
        /// </summary>
        /// <param name="newMaxZTweens"></param>
        public static void Initialize(int newMaxZTweens)
        {
            // Only takes effect before the pool is built; once the first tween has been requested
            // the array size is fixed and this call is ignored without warning.
            if (!isInitializedZTweens)
                maxZTweens = newMaxZTweens;
        }

        /// <summary>
        /// initialize global variable
        /// </summary>
        private static void Initialize()
        {
            // The flag is set first so GetZTween builds everything below only once; the pool size
            // is read from maxZTweens at this moment.
            isInitializedZTweens = true;

            zTweenActived = new LinkedList<int>();
            // A size of 0 gives an empty pool, so every request fails in GetZTween; a negative
            // size throws here.
            zTweens = new ZTween[maxZTweens];



            // setup game object "ZTween Manager" with script component ZTweenManager
            goZTweenManager = new GameObject("ZTween Manager", typeof(ZTweenManager));
            // The GameObject constructor adds a ZTweenManager component, whose Update drives every
            // tween; DontDestroyOnLoad keeps it, and with it the ticking, alive across scene
            // loads, matching the static pool that also survives them.
            GameObject.DontDestroyOnLoad(goZTweenManager);


            // Every slot is filled up front, so GetZTween can read isZTweenActive on any index
            // without a null check, and tweens are reused rather than allocated per request.
            for (int i = 0; i < maxZTweens; i++)
            {

                zTweens[i] = new ZTween();
            }

        }


        /// <summary>
        /// get an inactive ZTween from the pool and mark it as actived
        /// </summary>
        /// <returns></returns>
        private static ZTween GetZTween()
        {
            // Searching starts just after the last slot handed out and wraps around, so slots are
            // used round-robin. Example with 100 slots: on the first call idxLastActivedZTween is
            // 0, so slot 1 is tried first and slot 0 only after 99; if the last slot handed out
            // was 99, idx is 100, the first loop is skipped and the second scans 0 to 99.
            if (!isInitializedZTweens)
                Initialize();

            /// idx points the current index
            int idx = idxLastActivedZTween + 1;

            /// 1st loop, loop from idx to maxZTwenn
            for (int i = idx; i < maxZTweens; i++)
            {
                // A slot counts as free only by its isZTweenActive flag; the list entry is added
                // here, before ActivateNewZTween initializes the tween.
                if (!zTweens[i].isZTweenActive)
                {
                    /// make new zTween actived and insert at the end of this linked list
                    zTweenActived.AddLast(i);

                    // new last actived zTween is recorded
                    idxLastActivedZTween = i;

                    return zTweens[i];
                }

            }


            /// 2nd loop, loop from 0 to previously checked index
            for (int i = 0; i < idx; i++)
            {
                // The two loops together test every index exactly once: idx to maxZTweens - 1,
                // then 0 to idx - 1.
                if (!zTweens[i].isZTweenActive)
                {
                    zTweenActived.AddLast(i);
                    idxLastActivedZTween = i;

                    return zTweens[i];
                }
            }


            // Reached only when every slot reports itself active; the null return makes each
            // ActivateNewZTween overload return null too, so any factory method returns null here
            // and callers must check before chaining calls on the result.
            Debug.LogError("All ZTween are active!");

            return null;
        }

        //>>-----------------------------------------------------------------------<<


        private static Vector3 GetEulerAnglesFromQuaternion(Quaternion quaternion)
        {
            // Converts a quaternion to Euler angles in degrees: x from Asin, y and z from Atan2,
            // so x lies in -90..90 and y and z in -180..180, unlike Transform.eulerAngles which
            // reports 0..360. Example: a 90 degree turn about Y, (0, 0.7071, 0, 0.7071), gives x =
            // asin(0) = 0, y = atan2(1, 0) = 90, z = atan2(0, 1) = 0. The input should be a unit
            // quaternion, since an Asin argument outside -1..1 yields NaN.
            float xSqr = quaternion.x * quaternion.x;
            float ySqr = quaternion.y * quaternion.y;
            float zSqr = quaternion.z * quaternion.z;
            return new Vector3
                ((Mathf.Asin(2 * (quaternion.x * quaternion.w - quaternion.y * quaternion.z))),
                (Mathf.Atan2(2 * quaternion.y * quaternion.w + 2 * quaternion.x * quaternion.z, 1 - 2 * (xSqr + ySqr))),
                (Mathf.Atan2(2 * quaternion.x * quaternion.y + 2 * quaternion.z * quaternion.w, 1 - 2 * (xSqr + zSqr)))) * Mathf.Rad2Deg;
        }


        //>>-----------------------------------------------------------------------<<




        public static ZTween AudioVolume(AudioSource audioSource, float from, float to, float timeLength, bool isAutoPlay = true)
        {


            // Scalar tweens carry their value in x with y and z zero and pass false for both
            // vector flags; audio volume tweens use the AUDIO_VOLUME action on the given
            // AudioSource.
            return ActivateNewZTween(
                    audioSource,
                    new Vector3(from, 0, 0), new Vector3(to, 0, 0),
                    timeLength,
                    isAutoPlay,
                    false, false,
                    GetZTween(), ZTweenActionType.AUDIO_VOLUME);
        }

        public static ZTween AudioVolumeTo(AudioSource audioSource, float to, float timeLength, bool isAutoPlay = true)
        {


            // The start value is the source's volume when this method is called, not when the
            // tween later plays, which matters when isAutoPlay is false.
            return ActivateNewZTween(
                    audioSource,
                    new Vector3(audioSource.volume, 0, 0), new Vector3(to, 0, 0),
                    timeLength,
                    isAutoPlay,
                    false, false,
                    GetZTween(), ZTweenActionType.AUDIO_VOLUME);
        }

        public static ZTween AudioVolumeInValues(AudioSource audioSource, float[] values, float timeLength, bool isAutoPlay = true)
        {

            // Each float becomes the x of one Vector3, in the same order; a null array throws
            // here, before GetZTween takes any pool slot.
            Vector3[] valuesFT = new Vector3[values.Length];
            for (int i = 0; i < values.Length; i++)
                valuesFT[i] = new Vector3(values[i], 0, 0);


            return ActivateNewZTween(
                    audioSource,
                    valuesFT,
                    timeLength,
                    isAutoPlay,
                    false, false,
                    GetZTween(), ZTweenActionType.AUDIO_VOLUME);

        }


        //>>-----------------------------------------------------------------------<<  



        public static ZTween MovePosition(Transform transform, Vector3 from, Vector3 to, float timeLength, bool isAutoPlay = true)
        {
            // Vector tweens pass false then true for the two vector flags; MovePositionTo starts
            // from transform.position and the local variants from localPosition, matching their
            // action types.
            return ActivateNewZTween(
                    transform,
                    from, to,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_POSITION);
        }

        public static ZTween MovePositionTo(Transform transform, Vector3 to, float timeLength, bool isAutoPlay = true)
        {
            // From is transform.position as it is at call time.
            return ActivateNewZTween(
                    transform,
                    transform.position, to,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_POSITION);
        }

        public static ZTween MovePositionInPaths(Transform transform, Vector3[] paths, float timeLength, bool isAutoPlay = true)
        {
            return ActivateNewZTween(
                    transform,
                    paths,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_POSITION);
        }


        public static ZTween MovePositionInPaths(Transform transform, Transform[] transformPaths, float timeLength, bool isAutoPlay = true)
        {

            // Waypoint positions are read once, when this is called, so moving a waypoint
            // transform afterwards does not change the path; a null entry throws here.
            Vector3[] paths = new Vector3[transformPaths.Length];

            for (int i = 0; i < transformPaths.Length; i++)
                paths[i] = transformPaths[i].position;

            return ActivateNewZTween(
                    transform,
                    paths,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_POSITION);
        }

        //>>-----------------------------------------------------------------------<<  


        public static ZTween MoveLocalPosition(Transform transform, Vector3 from, Vector3 to, float timeLength, bool isAutoPlay = true)
        {
            // Local variants differ only in the action type, TRANSFORM_POSITION_LOCAL, and in the
            // To form reading localPosition instead of position.
            return ActivateNewZTween(
                    transform,
                    from, to,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_POSITION_LOCAL);
        }

        public static ZTween MoveLocalPositionTo(Transform transform, Vector3 to, float timeLength, bool isAutoPlay = true)
        {
            return ActivateNewZTween(
                  transform,
                  transform.localPosition, to,
                  timeLength,
                  isAutoPlay,
                  false, true,
                  GetZTween(), ZTweenActionType.TRANSFORM_POSITION_LOCAL);
        }

        public static ZTween MoveLocalPositionInPaths(Transform transform, Vector3[] paths, float timeLength, bool isAutoPlay = true)
        {
            return ActivateNewZTween(
                  transform,
                  paths,
                  timeLength,
                  isAutoPlay,
                  false, true,
                  GetZTween(), ZTweenActionType.TRANSFORM_POSITION_LOCAL);
        }




        //>>-----------------------------------------------------------------------<<  



        public static ZTween RotateEulerAngles(Transform transform, Vector3 from, Vector3 to, float timeLength, bool isAutoPlay = true)
        {
            // Euler tweens take raw angle vectors with TRANSFORM_ROTATION; the quaternion methods
            // below convert to Euler angles and end up with the same action.
            return ActivateNewZTween(
                    transform,
                    from, to,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_ROTATION);


        }


        public static ZTween RotateEulerAnglesTo(Transform transform, Vector3 to, float timeLength, bool isAutoPlay = true)
        {
            // From is transform.eulerAngles at call time, which Unity reports in 0..360, while the
            // quaternion To form starts from GetEulerAnglesFromQuaternion, which gives -180..180
            // for y and z.
            return ActivateNewZTween(
                    transform,
                    transform.eulerAngles, to,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_ROTATION);


        }


        public static ZTween RotateEulerAnglesInValues(Transform transform, Vector3[] values, float timeLength, bool isAutoPlay = true)
        {
            return ActivateNewZTween(
                    transform,
                    values,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_ROTATION);


        }



        public static ZTween RotateLocalEulerAngles(Transform transform, Vector3 from, Vector3 to, float timeLength, bool isAutoPlay = true)
        {
            return ActivateNewZTween(
                    transform,
                    from, to,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_ROTATION_LOCAL);
        }


        public static ZTween RotateLocalEulerAnglesTo(Transform transform, Vector3 to, float timeLength, bool isAutoPlay = true)
        {
            // Reads localEulerAngles, the local counterpart of the start value used by
            // RotateEulerAnglesTo.
            return ActivateNewZTween(
                    transform,
                    transform.localEulerAngles, to,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_ROTATION_LOCAL);
        }

        public static ZTween RotateLocalEulerAnglesInValues(Transform transform, Vector3[] values, float timeLength, bool isAutoPlay = true)
        {
            return ActivateNewZTween(
                    transform,
                    values,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_ROTATION_LOCAL);
        }


        //>>-----------------------------------------------------------------------<<  




        public static ZTween RotateQuaternion(Transform transform, Quaternion from, Quaternion to, float timeLength, bool isAutoPlay = true)
        {

            // Both ends are converted to Euler degrees, so the tween runs on the same Euler values
            // as RotateEulerAngles rather than on the quaternions themselves. Example: from
            // identity to a 90 degree turn about Y becomes (0, 0, 0) to (0, 90, 0).
            Vector3 fromFT = GetEulerAnglesFromQuaternion(from);
            Vector3 toFT = GetEulerAnglesFromQuaternion(to);

            return ActivateNewZTween(
                    transform,
                    fromFT, toFT,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_ROTATION);


        }


        public static ZTween RotateQuaternionTo(Transform transform, Quaternion to, float timeLength, bool isAutoPlay = true)
        {
            // The start comes from transform.rotation at call time, converted the same way as the
            // target so both use the same angle ranges.
            Vector3 fromFT = GetEulerAnglesFromQuaternion(transform.rotation);
            Vector3 toFT = GetEulerAnglesFromQuaternion(to);

            return ActivateNewZTween(
                    transform,
                    fromFT, toFT,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_ROTATION);


        }


        public static ZTween RotateQuaternionInValues(Transform transform, Quaternion[] values, float timeLength, bool isAutoPlay = true)
        {

            // Each quaternion converts to one Euler vector in order; a null array throws before
            // any pool slot is taken.
            Vector3[] valuesFT = new Vector3[values.Length];
            for (int i = 0; i < values.Length; i++)
            {

                valuesFT[i] = GetEulerAnglesFromQuaternion(values[i]);

            }


            return ActivateNewZTween(
                    transform,
                    valuesFT,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_ROTATION);


        }



        public static ZTween RotateLocalQuaternion(Transform transform, Quaternion from, Quaternion to, float timeLength, bool isAutoPlay = true)
        {

            Vector3 fromFT = GetEulerAnglesFromQuaternion(from);
            Vector3 toFT = GetEulerAnglesFromQuaternion(to);

            return ActivateNewZTween(
                    transform,
                    fromFT, toFT,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_ROTATION_LOCAL);
        }


        public static ZTween RotateLocalQuaternionTo(Transform transform, Quaternion to, float timeLength, bool isAutoPlay = true)
        {
            // Uses localRotation as the start, for the TRANSFORM_ROTATION_LOCAL action.
            Vector3 fromFT = GetEulerAnglesFromQuaternion(transform.localRotation);
            Vector3 toFT = GetEulerAnglesFromQuaternion(to);

            return ActivateNewZTween(
                    transform,
                    fromFT, toFT,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_ROTATION_LOCAL);
        }

        public static ZTween RotateLocalQuaternionInValues(Transform transform, Quaternion[] values, float timeLength, bool isAutoPlay = true)
        {

            Vector3[] valuesFT = new Vector3[values.Length];
            for (int i = 0; i < values.Length; i++)
            {

                valuesFT[i] = GetEulerAnglesFromQuaternion(values[i]);

            }


            return ActivateNewZTween(
                    transform,
                    valuesFT,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_ROTATION_LOCAL);

        }


        //>>-----------------------------------------------------------------------<<  




        public static ZTween ScaleLocalScale(Transform transform, Vector3 from, Vector3 to, float timeLength, bool isAutoPlay = true)
        {
            // Scale tweens use TRANSFORM_SCALE_LOCAL; the To form starts from localScale at call
            // time.
            return ActivateNewZTween(
                    transform,
                    from, to,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_SCALE_LOCAL);
        }


        public static ZTween ScaleLocalScaleTo(Transform transform, Vector3 to, float timeLength, bool isAutoPlay = true)
        {
            return ActivateNewZTween(
                    transform,
                    transform.localScale, to,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_SCALE_LOCAL);
        }


        public static ZTween ScaleLocalScaleInValues(Transform transform, Vector3[] values, float timeLength, bool isAutoPlay = true)
        {
            return ActivateNewZTween(
                    transform,
                    values,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.TRANSFORM_SCALE_LOCAL);
        }

        //>>-----------------------------------------------------------------------<<  


        public static ZTween ValueFromTo(float valueFrom, float valueTo, float timeLength, bool isAutoPlay = true)
        {

            // Plain value tweens use action NONE and receive no target object; the float overload
            // puts the value in x and passes false for both vector flags, while the Vector3
            // overload below passes false, true.
            return ActivateNewZTween(
                    new Vector3(valueFrom, 0, 0),
                    new Vector3(valueTo, 0, 0),
                    timeLength,
                    isAutoPlay,
                    false,
                    false,
                    GetZTween(), ZTweenActionType.NONE);

        }


        public static ZTween ValueFromTo(Vector3 valueFrom, Vector3 valueTo, float timeLength, bool isAutoPlay = true)
        {

            return ActivateNewZTween(
                    valueFrom,
                    valueTo,
                    timeLength,
                    isAutoPlay,
                    false, true,
                   GetZTween(), ZTweenActionType.NONE);

        }


        //>>-----------------------------------------------------------------------<<  


        public static ZTween ValuesFromTo(float[] values, float timeLength, bool isAutoPlay = true)
        {
            // Floats become x components with both vector flags false, like ValueFromTo(float).
            Vector3[] valuesFT = new Vector3[values.Length];
            for (int i = 0; i < values.Length; i++)
                valuesFT[i] = new Vector3(values[i], 0, 0);


            return ActivateNewZTween(
                    valuesFT,
                    timeLength,
                    isAutoPlay,
                    false,
                    false,
                    GetZTween(), ZTweenActionType.NONE);
        }



        public static ZTween ValuesFromTo(Vector2[] values, float timeLength, bool isAutoPlay = true)
        {

            Vector3[] valuesFT = new Vector3[values.Length];
            // Vector2 values keep x and y, with z set to 0; this is the only factory that passes
            // true for the first vector flag.
            for (int i = 0; i < values.Length; i++)
                valuesFT[i] = new Vector3(values[i].x, values[i].y, 0);



            return ActivateNewZTween(
                    valuesFT,
                    timeLength,
                    isAutoPlay,
                    true,
                    false,
                   GetZTween(), ZTweenActionType.NONE);
        }


        public static ZTween ValuesFromTo(Vector3[] values, float timeLength, bool isAutoPlay = true)
        {
            // Vector3 sequences pass false, true, the same flags as the single Vector3 overload.
            return ActivateNewZTween(
                    values,
                    timeLength,
                    isAutoPlay,
                    false,
                    true,
                    GetZTween(), ZTweenActionType.NONE);
        }


        //>>-----------------------------------------------------------------------<<  



        public static ZTween SpriteRendererAlphaCrossFade(SpriteRenderer spriteRenderer, float from, float to, float timeLength, bool isAutoPlay = true)
        {

            // Alpha fades are scalar tweens with the ALPHA_SPRITE action on the given
            // SpriteRenderer.
            return ActivateNewZTween(
                    spriteRenderer,
                    new Vector3(from, 0, 0),
                    new Vector3(to, 0, 0),
                    timeLength,
                    isAutoPlay,
                    false, false,
                    GetZTween(), ZTweenActionType.ALPHA_SPRITE);
        }

        public static ZTween SpriteRendererAlphaCrossFadeTo(SpriteRenderer spriteRenderer, float to, float timeLength, bool isAutoPlay = true)
        {

            // From is the renderer's current alpha at call time.
            return ActivateNewZTween(
                    spriteRenderer,
                    new Vector3(spriteRenderer.color.a, 0, 0),
                    new Vector3(to, 0, 0),
                    timeLength,
                    isAutoPlay,
                    false, false,
                    GetZTween(), ZTweenActionType.ALPHA_SPRITE);
        }

        public static ZTween SpriteRendererAlphaCrossFadeInValues(SpriteRenderer spriteRenderer, float[] values, float timeLength, bool isAutoPlay = true)
        {

            Vector3[] valuesFT = new Vector3[values.Length];
            for (int i = 0; i < values.Length; i++)
                valuesFT[i] = new Vector3(values[i], 0, 0);


            return ActivateNewZTween(
                    spriteRenderer,
                    valuesFT,
                    timeLength,
                    isAutoPlay,
                    false, false,
                    GetZTween(), ZTweenActionType.ALPHA_SPRITE);

        }


        //>>-----------------------------------------------------------------------<<  


        public static ZTween SpriteRendererColorCrossFade(SpriteRenderer spriteRenderer, Color from, Color to, float timeLength, bool isAutoPlay = true)
        {

            // Only r, g and b are copied into the Vector3; the alpha of from and to is dropped, so
            // COLOR_SPRITE tweens carry no alpha target.
            return ActivateNewZTween(
                    spriteRenderer,
                    new Vector3(from.r, from.g, from.b),
                    new Vector3(to.r, to.g, to.b),
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.COLOR_SPRITE);

        }

        public static ZTween SpriteRendererColorCrossFadeTo(SpriteRenderer spriteRenderer, Color to, float timeLength, bool isAutoPlay = true)
        {
            // From is the renderer's current r, g and b at call time.
            return ActivateNewZTween(
                    spriteRenderer,
                     new Vector3(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b),
                    new Vector3(to.r, to.g, to.b),
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.COLOR_SPRITE);

        }

        public static ZTween SpriteRendererColorCrossFadeInValues(SpriteRenderer spriteRenderer, Color[] values, float timeLength, bool isAutoPlay = true)
        {
            Vector3[] valuesFT = new Vector3[values.Length];
            // Each color contributes r, g and b only, in order.
            for (int i = 0; i < values.Length; i++)
                valuesFT[i] = new Vector3(values[i].r, values[i].g, values[i].b);


            return ActivateNewZTween(
                    spriteRenderer,
                    valuesFT,
                    timeLength,
                    isAutoPlay,
                    false, true,
                    GetZTween(), ZTweenActionType.COLOR_SPRITE);
        }


        //>>-----------------------------------------------------------------------<<  
        //>>-----------------------------------------------------------------------<<  
        //>>-----------------------------------------------------------------------<<  



        private static ZTween ActivateNewZTween(Vector3 valueFrom, Vector3 valueTo, float timeLength, bool isAutoPlay, bool isUseVector2, bool isUseVector3, ZTween zTween, ZTweenActionType actionType = ZTweenActionType.NONE)
        {

            // A null zTween means GetZTween found every slot active; returning null here skips
            // Initialize entirely.
            if (zTween == null)
                return null;

            // Initialize returns the tween, so Play can be chained on it and its result returned;
            // with isAutoPlay false the tween is returned initialized but not played.
            if (isAutoPlay)
                return zTween.Initialize(valueFrom, valueTo, timeLength, isUseVector2, isUseVector3, actionType).Play();
            else
                return zTween.Initialize(valueFrom, valueTo, timeLength, isUseVector2, isUseVector3, actionType);

        }

        /// <summary>
        /// Same steps as above for a sequence of values instead of a single from and to.
        /// </summary>
        private static ZTween ActivateNewZTween(Vector3[] valueFromTo, float timeLength, bool isAutoPlay, bool isUseVector2, bool isUseVector3, ZTween zTween, ZTweenActionType actionType = ZTweenActionType.NONE)
        {


            if (zTween == null)
                return null;


            if (isAutoPlay)
                return zTween.Initialize(valueFromTo, timeLength, isUseVector2, isUseVector3, actionType).Play();
            else
                return zTween.Initialize(valueFromTo, timeLength, isUseVector2, isUseVector3, actionType);

        }



        /// <summary>
        /// Audio overloads pass the AudioSource to ZTween.Initialize ahead of the values; the null
        /// check and play choice match the value-only overloads.
        /// </summary>
        private static ZTween ActivateNewZTween(AudioSource audioSource, Vector3 valueFrom, Vector3 valueTo, float timeLength, bool isAutoPlay, bool isUseVector2, bool isUseVector3, ZTween zTween, ZTweenActionType actionType = ZTweenActionType.NONE)
        {
            if (zTween == null)
                return null;

            if (isAutoPlay)
                return zTween.Initialize(audioSource, valueFrom, valueTo, timeLength, isUseVector2, isUseVector3, actionType).Play();
            else
                return zTween.Initialize(audioSource, valueFrom, valueTo, timeLength, isUseVector2, isUseVector3, actionType);

        }

        private static ZTween ActivateNewZTween(AudioSource audioSource, Vector3[] valueFromTo, float timeLength, bool isAutoPlay, bool isUseVector2, bool isUseVector3, ZTween zTween, ZTweenActionType actionType = ZTweenActionType.NONE)
        {

            if (zTween == null)
                return null;

            if (isAutoPlay)
                return zTween.Initialize(audioSource, valueFromTo, timeLength, isUseVector2, isUseVector3, actionType).Play();
            else
                return zTween.Initialize(audioSource, valueFromTo, timeLength, isUseVector2, isUseVector3, actionType);

        }


        /// <summary>
        /// Transform overloads follow the same null check and play choice, with the transform as
        /// Initialize's first argument.
        /// </summary>
        private static ZTween ActivateNewZTween(Transform transform, Vector3 valueFrom, Vector3 valueTo, float timeLength, bool isAutoPlay, bool isUseVector2, bool isUseVector3, ZTween zTween, ZTweenActionType actionType = ZTweenActionType.NONE)
        {
            if (zTween == null)
                return null;

            if (isAutoPlay)
                return zTween.Initialize(transform, valueFrom, valueTo, timeLength, isUseVector2, isUseVector3, actionType).Play();
            else
                return zTween.Initialize(transform, valueFrom, valueTo, timeLength, isUseVector2, isUseVector3, actionType);

        }

        private static ZTween ActivateNewZTween(Transform transform, Vector3[] valueFromTo, float timeLength, bool isAutoPlay, bool isUseVector2, bool isUseVector3, ZTween zTween, ZTweenActionType actionType = ZTweenActionType.NONE)
        {

            if (zTween == null)
                return null;

            if (isAutoPlay)
                return zTween.Initialize(transform, valueFromTo, timeLength, isUseVector2, isUseVector3, actionType).Play();
            else
                return zTween.Initialize(transform, valueFromTo, timeLength, isUseVector2, isUseVector3, actionType);

        }

        /// <summary>
        /// SpriteRenderer overloads follow the same pattern, with the renderer as Initialize's
        /// first argument.
        /// </summary>
        private static ZTween ActivateNewZTween(SpriteRenderer spriteRenderer, Vector3 valueFrom, Vector3 valueTo, float timeLength, bool isAutoPlay, bool isUseVector2, bool isUseVector3, ZTween zTween, ZTweenActionType actionType = ZTweenActionType.NONE)
        {

            if (zTween == null)
                return null;


            if (isAutoPlay)
                return zTween.Initialize(spriteRenderer, valueFrom, valueTo, timeLength, isUseVector2, isUseVector3, actionType).Play();
            else
                return zTween.Initialize(spriteRenderer, valueFrom, valueTo, timeLength, isUseVector2, isUseVector3, actionType);

        }


        /// <summary>
        /// Sequence form for sprite renderers, used by both the alpha and color InValues methods.
        /// </summary>
        private static ZTween ActivateNewZTween(SpriteRenderer spriteRenderer, Vector3[] valueFromTo, float timeLength, bool isAutoPlay, bool isUseVector2, bool isUseVector3, ZTween zTween, ZTweenActionType actionType = ZTweenActionType.NONE)
        {

            if (zTween == null)
                return null;


            if (isAutoPlay)
                return zTween.Initialize(spriteRenderer, valueFromTo, timeLength, isUseVector2, isUseVector3, actionType).Play();
            else
                return zTween.Initialize(spriteRenderer, valueFromTo, timeLength, isUseVector2, isUseVector3, actionType);

        }



    }

}
