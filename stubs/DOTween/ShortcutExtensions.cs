// Stands in for DOTween's ShortcutExtensions (DG.Tweening): DOMove/DOScale/DORotate/DOFade/DOColor/DOKill.
// On Transform, Rigidbody2D, Graphic and SpriteRenderer; each tween's target is the component.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public static class ShortcutExtensions
    {
        static T On<T>(T t, object target) where T : Tween { t.target = target; return t; }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            On(DOTween.To(() => t.position, v => t.position = v, endValue, duration), t);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            On(DOTween.To(() => t.position.x, v => { var p = t.position; t.position = new Vector3(v, p.y, p.z); }, endValue, duration), t);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            On(DOTween.To(() => t.position.y, v => { var p = t.position; t.position = new Vector3(p.x, v, p.z); }, endValue, duration), t);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            On(DOTween.To(() => t.localPosition, v => t.localPosition = v, endValue, duration), t);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            On(DOTween.To(() => t.localScale, v => t.localScale = v, endValue, duration), t);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // Euler angles are interpolated as they are (no shortest-path search).
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            On(DOTween.To(() => t.eulerAngles, v => t.eulerAngles = v, endValue, duration), t);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            On(DOTween.To(() => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration), t);

        public static Tweener DOMove(this Rigidbody2D rb, Vector2 endValue, float duration, bool snapping = false) =>
            On(DOTween.To(() => rb.position, v => rb.MovePosition(v), endValue, duration), rb);

        public static Tweener DORotate(this Rigidbody2D rb, float endValue, float duration) =>
            On(DOTween.To(() => rb.rotation, v => rb.MoveRotation(v), endValue, duration), rb);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            On(DOTween.To(() => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration), g);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            On(DOTween.To(() => g.color, c => g.color = c, endValue, duration), g);

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            On(DOTween.To(() => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, endValue, duration), r);

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) =>
            On(DOTween.To(() => r.color, c => r.color = c, endValue, duration), r);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
