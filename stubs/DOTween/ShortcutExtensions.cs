// Stands in for DOTween's ShortcutExtensions (DG.Tweening): DOMove/DOScale/DORotate/DOFade/DOKill.
// On Transform, Rigidbody2D, Graphic and SpriteRenderer; each tween's target is the component.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static T On<T>(T t, object target) where T : Tween { t.target = target; return t; }

        /// <summary>
        /// snapping is ignored in this stub; in DOTween, true snaps the moved values to integers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            On(DOTween.To(() => t.position, v => t.position = v, endValue, duration), t);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            On(DOTween.To(() => t.localScale, v => t.localScale = v, endValue, duration), t);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DORotate(this Rigidbody2D rb, float endValue, float duration) =>
            On(DOTween.To(() => rb.rotation, v => rb.MoveRotation(v), endValue, duration), rb);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            On(DOTween.To(() => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration), g);

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            On(DOTween.To(() => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, endValue, duration), r);

        public static int DOKill(this Component target) => DOTween.Kill(target);
    }
}
