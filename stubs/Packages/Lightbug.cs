// Stand-in for the Lightbug kinematic character motor (Kinematic2D, CoreUtilities, Tools): a box
// body moved by its velocity against solid colliders in its profile's obstacle layers, with
// one-way platforms that stop it only from above. Written from the game's calls; not the
// package's code.
using System;
using System.Collections.Generic;
using Lightbug.CoreUtilities;
using UnityEngine;

namespace Lightbug.CoreUtilities
{
    public static class LayerMaskExtensions
    {
        public static bool BelongsToLayerMask(this int layer, LayerMask mask) { return (mask.value & (1 << layer)) != 0; }

        public static bool IsInLayerMask(this GameObject gameObject, LayerMask mask) { return gameObject.layer.BelongsToLayerMask(mask); }
    }
}

namespace Lightbug.Tools
{
    public class Range_NoSlider : Attribute
    {
        public Range_NoSlider(bool notNegative) { }
    }
}

namespace Lightbug.Kinematic2D.Core
{
    public class CharacterProfile
    {
        public LayerMask obstacles;
        public LayerMask oneWayPlatforms;
    }

    public class LayerMaskSettings
    {
        public CharacterProfile profile = new CharacterProfile();
    }

    public struct CollisionHitInfo
    {
        public bool collision;
        public GameObject gameObject;
        public float distance;
    }

    public class BodyTransform
    {
        readonly Transform transform;

        internal BodyTransform(Transform transform) { this.transform = transform; }

        public Vector3 Position { get { return transform.position; } }
    }

    /// <summary>The character's box: size wide and high, its pivot at the middle of its bottom edge.</summary>
    public class CharacterBody2D : MonoBehaviour
    {
        public Vector2 size = new Vector2(0.8f, 1.6f);
        public float SkinWidth { get { return 0.02f; } }
        public float BoxThickness { get { return 0.1f; } }

        public BodyTransform bodyTransform { get { return new BodyTransform(transform); } }

        public Vector3 middleTopCollision { get { return transform.position + new Vector3(0f, size.y, 0f); } }

        internal Bounds Box(Vector3 pivot) { return new Bounds(pivot + new Vector3(0f, size.y / 2f, 0f), new Vector3(size.x, size.y, 0f)); }
    }

    public class CharacterCollisions
    {
        readonly CharacterMotor motor;

        internal CharacterCollisions(CharacterMotor motor) { this.motor = motor; }

        /// <summary>A short cast of the body's bottom edge along y (negative: down) against the mask.</summary>
        public CollisionHitInfo VerticalNotGroundedCollision(float castDistance, LayerMask mask)
        {
            Bounds box = motor.Body.Box(motor.transform.position);
            var hit = new CollisionHitInfo();
            foreach (Collider2D c in Physics2D.All())
            {
                if (c.isTrigger || c.gameObject == motor.gameObject || !c.gameObject.layer.BelongsToLayerMask(mask)) continue;
                Bounds b = c.bounds;
                float gap = box.min.y - b.max.y;
                if (box.min.x < b.max.x && b.min.x < box.max.x && gap >= -0.01f && gap <= Math.Abs(castDistance) && (!hit.collision || gap < hit.distance))
                {
                    hit.collision = true;
                    hit.gameObject = c.gameObject;
                    hit.distance = gap;
                }
            }
            return hit;
        }
    }

    public class CharacterMotor : MonoBehaviour
    {
        public LayerMaskSettings layerMaskSettings = new LayerMaskSettings();

        Vector2 velocity;
        bool grounded, groundedSolid, leftWall, rightWall, crushed;
        bool facingRight = true;
        Collider2D ground;
        Vector3 groundLastPos;
        CharacterBody2D body;
        CharacterCollisions collisions;

        internal CharacterBody2D Body { get { return body ?? (body = GetComponent<CharacterBody2D>()); } }

        public CharacterCollisions CharacterCollisions { get { return collisions ?? (collisions = new CharacterCollisions(this)); } }

        public Vector2 Velocity { get { return velocity; } }
        public bool IsGrounded { get { return grounded; } }
        public bool IsGroundedSolid { get { return groundedSolid; } }
        public bool IsAgainstLeftWall { get { return leftWall; } }
        public bool IsAgainstRightWall { get { return rightWall; } }
        public bool IsCrushed { get { return crushed; } }
        public bool IsFacingRight { get { return facingRight; } }
        public Vector3 Up { get { return Vector3.up; } }

        public void SetVelocity(Vector2 v) { velocity = v; }
        public void SetVelocity(Vector2 v, Space space) { velocity = v; }
        public void SetVelocityX(float x) { velocity.x = x; }
        public void SetVelocityY(float y) { velocity.y = y; }
        public void AddVelocityX(float x) { velocity.x += x; }

        public void LookToTheRight() { facingRight = true; }
        public void LookToTheLeft() { facingRight = false; }

        public void Teleport(Vector3 position) { transform.position = position; }

        /// <summary>Drops the grounded state until the body next lands.</summary>
        public void ForceNotGroundedState()
        {
            grounded = false;
            groundedSolid = false;
            ground = null;
        }

        /// <summary>
        /// One physics step: ride the ground collider if it moved, stand on a solid that rose into
        /// the feet, move along x then y against the obstacles (one-way platforms only from above),
        /// then read the contacts.
        /// </summary>
        internal void Step(float dt)
        {
            if (Body == null) return;
            CharacterProfile profile = layerMaskSettings.profile;
            List<Collider2D> solids = Obstacles(profile.obstacles);
            List<Collider2D> oneWays = Obstacles(profile.oneWayPlatforms);
            float moved;
            if (grounded && ground != null && !ground.destroyed)
            {
                // Riding: the ground's move carries the body, which the other solids still stop.
                Vector3 carry = ground.transform.position - groundLastPos;
                List<Collider2D> others = solids.FindAll(c => c != ground);
                Physics2D.Sweep(Body.Box(transform.position), others, 0, carry.x, false, out moved);
                transform.position += new Vector3(moved, 0f, 0f);
                Physics2D.Sweep(Body.Box(transform.position), others, 1, carry.y, false, out moved);
                transform.position += new Vector3(0f, moved, 0f);
            }

            // A solid that moved up into the lower half of the body lifts it onto its top.
            Bounds feet = Body.Box(transform.position);
            float lift = 0f;
            foreach (Collider2D c in solids)
            {
                Bounds b = c.bounds;
                if (feet.min.x < b.max.x - 1e-3f && b.min.x < feet.max.x - 1e-3f && b.min.y < feet.min.y && b.max.y - feet.min.y <= feet.size.y / 2f)
                    lift = Math.Max(lift, b.max.y - feet.min.y);
            }
            transform.position += new Vector3(0f, lift, 0f);

            Physics2D.Sweep(Body.Box(transform.position), solids, 0, velocity.x * dt, false, out moved);
            transform.position += new Vector3(moved, 0f, 0f);

            float dy = velocity.y * dt;
            bool hitSolid = Physics2D.Sweep(Body.Box(transform.position), solids, 1, dy, false, out moved);
            float movedOneWay;
            bool hitOneWay = Physics2D.Sweep(Body.Box(transform.position), oneWays, 1, dy, true, out movedOneWay);
            if (hitOneWay && Math.Abs(movedOneWay) < Math.Abs(moved)) moved = movedOneWay;
            transform.position += new Vector3(0f, moved, 0f);
            if (hitSolid || hitOneWay) velocity.y = 0f;

            Bounds box = Body.Box(transform.position);
            ground = null;
            groundedSolid = false;
            leftWall = rightWall = crushed = false;
            foreach (Collider2D c in solids)
            {
                Bounds b = c.bounds;
                bool xOver = box.min.x < b.max.x - 1e-3f && b.min.x < box.max.x - 1e-3f;
                bool yOver = box.min.y < b.max.y - 1e-3f && b.min.y < box.max.y - 1e-3f;
                if (xOver && yOver) crushed = true;
                // The highest top under the feet is the ground.
                if (xOver && Math.Abs(box.min.y - b.max.y) <= Physics2D.contactDistance && velocity.y <= 0f && (ground == null || b.max.y > ground.bounds.max.y)) { ground = c; groundedSolid = true; }
                if (yOver && Math.Abs(box.min.x - b.max.x) <= Physics2D.contactDistance) leftWall = true;
                if (yOver && Math.Abs(box.max.x - b.min.x) <= Physics2D.contactDistance) rightWall = true;
            }
            if (ground == null)
            {
                foreach (Collider2D c in oneWays)
                {
                    Bounds b = c.bounds;
                    if (box.min.x < b.max.x && b.min.x < box.max.x && Math.Abs(box.min.y - b.max.y) <= Physics2D.contactDistance && velocity.y <= 0f) ground = c;
                }
            }
            grounded = ground != null;
            if (grounded) groundLastPos = ground.transform.position;
        }

        List<Collider2D> Obstacles(LayerMask mask)
        {
            var list = new List<Collider2D>();
            foreach (Collider2D c in Physics2D.All())
                if (!c.isTrigger && c.gameObject != gameObject && c.gameObject.layer.BelongsToLayerMask(mask)) list.Add(c);
            return list;
        }
    }
}
