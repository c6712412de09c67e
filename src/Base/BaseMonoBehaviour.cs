/*
 * Gives behaviours setters for world position, local rotation and local scale that either replace
 * the value or add to it, plus a getter and setter for alpha. Both alpha methods go through
 * ColorAlpha, which reads the colour of one component and writes it back only when handed a value,
 * so reading and writing touch the same component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Base
{
    /// <summary>
    /// Base of the project's behaviours: position, rotation, scale and alpha helpers.
    /// Relative means the value is added to the current one.
    /// </summary>
    public class BaseMonoBehaviour : MonoBehaviour
    {
        public virtual void SetPos(Vector3 pos, bool relative)
        {
            transform.position = relative ? transform.position + pos : pos;
        }

        public virtual void SetPos(float x, float y, float z, bool relative)
        {
            SetPos(new Vector3(x, y, z), relative);
        }

        public virtual void SetRot(Vector3 angles, bool relative)
        {
            // Unlike SetPos, which works on the world position, rotation and scale act on local
            // values; a relative rotation adds degrees to the current euler angles.
            transform.localEulerAngles = relative ? transform.localEulerAngles + angles : angles;
        }

        public virtual void SetRot(float x, float y, float z, bool relative)
        {
            SetRot(new Vector3(x, y, z), relative);
        }

        public virtual void SetScale(Vector3 scale, bool relative)
        {
            transform.localScale = relative ? transform.localScale + scale : scale;
        }

        public virtual void SetScaleX(float x, bool relative)
        {
            Vector3 scale = transform.localScale;
            // Only x changes: from a scale of (2, 1, 1), SetScaleX(0.5f, true) gives (2.5, 1, 1).
            transform.localScale = new Vector3(relative ? scale.x + x : x, scale.y, scale.z);
        }

        public virtual float GetColorAlpha()
        {
            return ColorAlpha(null, false);
        }

        public virtual void SetColorAlpha(float alpha, bool relative)
        {
            ColorAlpha(alpha, relative);
        }

        // The alpha of the first SpriteRenderer, TextMesh, UI Graphic or Renderer's material on the object or its children
        protected virtual float ColorAlpha(float? alpha, bool relative)
        {
            SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            TextMesh textMesh = GetComponentInChildren<TextMesh>();
            Graphic graphic = GetComponentInChildren<Graphic>();
            Renderer meshRenderer = GetComponentInChildren<Renderer>();
            // The order is sprite, then text, then UI graphic, then a renderer's material. With
            // none of them the colour is white, so a read gives 1 and a write changes nothing.
            Color c = spriteRenderer != null ? spriteRenderer.color : textMesh != null ? textMesh.color : graphic != null ? graphic.color : meshRenderer != null ? meshRenderer.material.color : Color.white;
            if (alpha.HasValue)
            {
                // No clamp is applied: an alpha of 0.8 with a relative -0.3 becomes 0.5, but 0.8
                // with +0.5 becomes 1.3.
                c.a = relative ? c.a + alpha.Value : alpha.Value;
                if (spriteRenderer != null) spriteRenderer.color = c;
                else if (textMesh != null) textMesh.color = c;
                else if (graphic != null) graphic.color = c;
                else if (meshRenderer != null) meshRenderer.material.color = c;
            }
            return c.a;
        }
    }
}
