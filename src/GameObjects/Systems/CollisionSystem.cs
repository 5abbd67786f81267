/*
 * Collision helpers for sprites. DetectCollision tests bounding rectangles, OnCollision hides and
 * disposes whichever arguments are sprites, and PixelBasedcollision compares opaque pixels. The
 * pixel test edits the caller's color arrays in place, clearing alpha where both sprites overlap.
 * It uploads the collided array back to its texture only once the collider has lost enough of its
 * pixels.
 */
using Infrastructure.ObjectModel;
using Microsoft.Xna.Framework;

namespace SpaceInvaders.GameObjects.Systems
{
    class CollisionSystem
    {
        #region Methods

        /// <summary>
        /// Wraps Rectangle.Intersects; rectangles that only share an edge do not count as
        /// colliding.
        /// </summary>
        public bool DetectCollision(Rectangle i_ProjectileBounds, Rectangle i_TargetBounds)
        {
            bool isCollided = false;
            if (i_ProjectileBounds.Intersects(i_TargetBounds))
            {
                isCollided = true;
            }
            return isCollided;
        }

        // Using to dispose the collided objects
        public virtual void OnCollision(object i_Projectile, object i_Target)
        {
            // An argument that is not a Sprite is left untouched. The target is hidden and
            // disposed before the projectile.
            if (i_Target is Sprite)
            {
                (i_Target as Sprite).Visible = false;
                (i_Target as Sprite).Dispose();
            }
            if (i_Projectile is Sprite)
            {
                (i_Projectile as Sprite).Visible = false;
                (i_Projectile as Sprite).Dispose();
            }
        }

        // Using the pixels of the collided and the collider to detect the collision, erasing the hit pixels and hiding the collider if it's needed.
        public bool PixelBasedcollision(Sprite i_Collided, Sprite i_Collider, Color[] i_CollidedPixels, Color[] i_ColliderPixels, bool i_ColliderBecomeInvisibleAfterCollision, float i_HowMuchOfTheColliderWidthMakesDamage, float i_HowMuchOfTheColliderHeightMakesDamage)
        {
            //false unless
            bool hasCollided = false;
            int transparentWidthCount = 0;
            int transparentHeightCount = 0;
            // Despite the name, the scan covers the whole collided texture, not just the overlap.
            // It maps each pixel to screen space by adding it to Bounds.Location, which assumes
            // one texture pixel per screen pixel.
            int intersectionWidth = i_Collided.Texture.Width;
            int intersectionHeight = i_Collided.Texture.Height;

            for (int x = 0; x < intersectionWidth; x++)
            {
                for (int y = 0; y < intersectionHeight; y++)
                {
                    if (i_CollidedPixels[x + y * (i_Collided.Texture.Width)].A != 0)
                    {
                        //Check if corresponding pixel in second texture is alive
                        Vector2 intersectionPosition = i_Collided.Bounds.Location.ToVector2() + new Vector2(x, y);
                        Vector2 firstSourcePosition = i_Collided.Bounds.Location.ToVector2();
                        Vector2 colliderSourcePosition = i_Collider.Bounds.Location.ToVector2();

                        // These are collider-local coordinates. For example, collided at (100,50)
                        // with pixel (3,4) lands at (103,54), and a collider at (101,52) gives
                        // (2,2).
                        int xPixel = (int)(intersectionPosition.X - i_Collider.Bounds.Location.X);
                        int yPixel = (int)(intersectionPosition.Y - i_Collider.Bounds.Location.Y);

                        // The four range checks come before the array read, and && short-circuits,
                        // so an out-of-range xPixel or yPixel is never used as an index.
                        if ((intersectionPosition.X >= colliderSourcePosition.X) && (intersectionPosition.X < colliderSourcePosition.X + i_Collider.Width) && (intersectionPosition.Y >= colliderSourcePosition.Y) && (intersectionPosition.Y < colliderSourcePosition.Y + i_Collider.Height) && (i_ColliderPixels[xPixel + yPixel * (i_Collider.Texture.Width)].A != 0))
                        {
                            hasCollided = true;
                            //Remove Pixel after collision
                            i_CollidedPixels[x + y * i_Collided.Texture.Width].A = 0x0;
                            // Without this flag only the collided sprite loses the pixel, and the
                            // collider keeps its shape.
                            if (i_ColliderBecomeInvisibleAfterCollision == true)
                                i_ColliderPixels[xPixel + yPixel * i_Collider.Texture.Width].A = 0x0;
                        }
                    }
                }
            }
            /*Counting the transparent pixels of the collider by width and by height*/
            /////////////////////////////////////////////////////////////////////////////////////

            for (int j = 0; j < i_Collider.Texture.Width; j++)
            {
                // transparentWidthCount is never reset: it sums transparent pixels in the
                // collider's top row over the columns scanned so far. transparentHeightCount
                // counts one column and is reset after each.
                if (i_ColliderPixels[j].A == 0)
                {
                    transparentWidthCount++;
                }
                for (int i = 0; i < i_Collider.Texture.Height; i++)
                {
                    if (i_ColliderPixels[j + i * i_Collider.Texture.Width].A == 0)
                    {
                        transparentHeightCount++;
                    }
                }
                // The scan stops at the first column whose transparent count reaches Height ×
                // height fraction while the running top-row count reaches Width × width fraction.
                // For example, a 6×10 collider with 0.5 fractions needs a column with 5
                // transparent pixels and 3 transparent top-row pixels so far.
                if (transparentHeightCount >= i_Collider.Height * i_HowMuchOfTheColliderHeightMakesDamage && transparentWidthCount >= i_Collider.Width * i_HowMuchOfTheColliderWidthMakesDamage)
                {
                    if (i_ColliderBecomeInvisibleAfterCollision == true)
                    {
                        i_Collider.Visible = false;
                    }
                    // The collided texture is refreshed only here, so erased pixels appear on
                    // screen only when the threshold is met; the returned flag reports overlap
                    // either way.
                    i_Collided.Texture.SetData(i_CollidedPixels);
                    break;
                }
                transparentHeightCount = 0;
            }
            return hasCollided;
        }
       #endregion
    }
}
