using UnityEngine;

namespace Z.Tools.ZTween
{
    /// <summary>
    /// One pooled tween. ZTweenManager hands it out, Initialize takes the slot, Play starts it and
    /// the manager's Update steps it: the value runs linearly through the given values over
    /// timeLength seconds and is applied to the target by action type.
    /// </summary>
    public class ZTween
    {
        public bool isZTweenActive;
        public bool isZTweenFinished;
        public bool isAutoDispose = true;

        private bool isPlaying;
        private Vector3[] values;
        private float timeLength;
        private float time;
        private ZTweenActionType actionType;
        private AudioSource audioSource;
        private Transform transform;
        private SpriteRenderer spriteRenderer;
        private System.Action onFinish;

        public ZTween Initialize(Vector3 valueFrom, Vector3 valueTo, float timeLength, bool isUseVector2, bool isUseVector3, ZTweenActionType actionType)
        {
            return Initialize(new Vector3[] { valueFrom, valueTo }, timeLength, isUseVector2, isUseVector3, actionType);
        }

        public ZTween Initialize(Vector3[] valueFromTo, float timeLength, bool isUseVector2, bool isUseVector3, ZTweenActionType actionType)
        {
            isZTweenActive = true;
            isZTweenFinished = false;
            isPlaying = false;
            values = valueFromTo;
            this.timeLength = timeLength;
            this.actionType = actionType;
            time = 0;
            audioSource = null;
            transform = null;
            spriteRenderer = null;
            onFinish = null;
            return this;
        }

        public ZTween Initialize(AudioSource audioSource, Vector3 valueFrom, Vector3 valueTo, float timeLength, bool isUseVector2, bool isUseVector3, ZTweenActionType actionType)
        {
            Initialize(valueFrom, valueTo, timeLength, isUseVector2, isUseVector3, actionType);
            this.audioSource = audioSource;
            return this;
        }

        public ZTween Initialize(AudioSource audioSource, Vector3[] valueFromTo, float timeLength, bool isUseVector2, bool isUseVector3, ZTweenActionType actionType)
        {
            Initialize(valueFromTo, timeLength, isUseVector2, isUseVector3, actionType);
            this.audioSource = audioSource;
            return this;
        }

        public ZTween Initialize(Transform transform, Vector3 valueFrom, Vector3 valueTo, float timeLength, bool isUseVector2, bool isUseVector3, ZTweenActionType actionType)
        {
            Initialize(valueFrom, valueTo, timeLength, isUseVector2, isUseVector3, actionType);
            this.transform = transform;
            return this;
        }

        public ZTween Initialize(Transform transform, Vector3[] valueFromTo, float timeLength, bool isUseVector2, bool isUseVector3, ZTweenActionType actionType)
        {
            Initialize(valueFromTo, timeLength, isUseVector2, isUseVector3, actionType);
            this.transform = transform;
            return this;
        }

        public ZTween Initialize(SpriteRenderer spriteRenderer, Vector3 valueFrom, Vector3 valueTo, float timeLength, bool isUseVector2, bool isUseVector3, ZTweenActionType actionType)
        {
            Initialize(valueFrom, valueTo, timeLength, isUseVector2, isUseVector3, actionType);
            this.spriteRenderer = spriteRenderer;
            return this;
        }

        public ZTween Initialize(SpriteRenderer spriteRenderer, Vector3[] valueFromTo, float timeLength, bool isUseVector2, bool isUseVector3, ZTweenActionType actionType)
        {
            Initialize(valueFromTo, timeLength, isUseVector2, isUseVector3, actionType);
            this.spriteRenderer = spriteRenderer;
            return this;
        }

        public ZTween Play()
        {
            isPlaying = true;
            return this;
        }

        public ZTween SetOnFinish(System.Action action)
        {
            onFinish = action;
            return this;
        }

        /// <summary>
        /// Moves time on and applies the value; at the end the last value is applied, the finish
        /// action runs once and an auto-disposed tween gives its slot back.
        /// </summary>
        public void Update(float delta, float unscaledDelta)
        {
            if (!isPlaying || isZTweenFinished)
                return;

            time += delta;
            float t = timeLength > 0 ? Mathf.Clamp01(time / timeLength) : 1;
            float segment = t * (values.Length - 1);
            int i = System.Math.Max(0, System.Math.Min(values.Length - 2, (int)segment));
            Apply(values.Length == 1 ? values[0] : Vector3.Lerp(values[i], values[i + 1], segment - i));

            if (t >= 1)
            {
                isZTweenFinished = true;
                isPlaying = false;
                if (onFinish != null)
                    onFinish();
                if (isAutoDispose)
                    Dispose();
            }
        }

        private void Apply(Vector3 value)
        {
            switch (actionType)
            {
                case ZTweenActionType.AUDIO_VOLUME:
                    audioSource.volume = value.x;
                    break;
                case ZTweenActionType.TRANSFORM_POSITION:
                    transform.position = value;
                    break;
                case ZTweenActionType.TRANSFORM_POSITION_LOCAL:
                    transform.localPosition = value;
                    break;
                case ZTweenActionType.TRANSFORM_ROTATION:
                    transform.eulerAngles = value;
                    break;
                case ZTweenActionType.TRANSFORM_ROTATION_LOCAL:
                    transform.localEulerAngles = value;
                    break;
                case ZTweenActionType.TRANSFORM_SCALE_LOCAL:
                    transform.localScale = value;
                    break;
                case ZTweenActionType.ALPHA_SPRITE:
                    spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, value.x);
                    break;
                case ZTweenActionType.COLOR_SPRITE:
                    spriteRenderer.color = new Color(value.x, value.y, value.z, spriteRenderer.color.a);
                    break;
            }
        }

        public void Dispose()
        {
            isZTweenActive = false;
            isPlaying = false;
            onFinish = null;
        }
    }
}
