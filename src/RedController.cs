/*
 * Moves a patrolling enemy back and forth at a constant speed and reverses it at platform edges
 * and on contact with the Ground layer. Each FixedUpdate runs both checks, which may negate
 * moveSpeed, and only then sets the velocity, so a turn takes effect in the same physics step.
 * DealDamage lowers health by one and briefly tints the sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RedController : MonoBehaviour
{
    public int health = 10;
    Rigidbody2D rigidBody;
    BoxCollider2D boxCollider;
    SpriteRenderer spriteRenderer;
    bool isColorChanging;

    /// <summary>
    /// Its sign is the direction of travel; ReverseDirection negates it and sets the matching
    /// facing.
    /// </summary>
    [SerializeField] float moveSpeed = 1f;
    [SerializeField] LayerMask groundLayer;
    [SerializeField] float groundCheckDistance = 0.2f;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        rigidBody = GetComponent<Rigidbody2D>();
        boxCollider = GetComponent<BoxCollider2D>();
    }

    void FixedUpdate()
    {
        IsAtPlatformEdge();
        BumpWall();

        Move();
    }

    void Move()
    {
        // Vertical velocity is forced to 0 on each physics step.
        rigidBody.velocity = new Vector2(moveSpeed, 0f);
    }

    void BumpWall()
    {
        if (boxCollider.IsTouchingLayers(LayerMask.GetMask("Ground")))
        {
            ReverseDirection();
        }
    }

    void ReverseDirection()
    {
        moveSpeed = -moveSpeed;

        if (moveSpeed > 0f)
        {
            transform.localScale = new Vector2(1f, 1f);
        }
        else if (moveSpeed < 0f)
        {
            transform.localScale = new Vector2(-1f, 1f);
        }
    }
    void IsAtPlatformEdge()
    {
        // The ray starts 0.01 beyond the front edge of the collider, at its bottom, and looks down
        // groundCheckDistance; with no groundLayer hit there, the enemy turns before walking off.
        RaycastHit2D hit = Physics2D.Raycast(
            new Vector2(transform.position.x + Mathf.Sign(moveSpeed) * (boxCollider.bounds.extents.x + 0.01f), transform.position.y - boxCollider.bounds.extents.y),
            Vector2.down, 
            groundCheckDistance, 
            groundLayer
        );

        if (hit.collider == null)
        {
            ReverseDirection();
        }
    }

    public void DealDamage()
    {
        this.health--;
        StartCoroutine(ChangeEnemyColor());
    }

    IEnumerator ChangeEnemyColor()
    {
        // A hit during an active flash still costs health but does not restart the 0.2-second
        // tint.
        if (isColorChanging) { yield break; }
        isColorChanging = true;

        if (spriteRenderer != null)
        {
            spriteRenderer.color = new Color32(121, 137, 154, 255);
            yield return new WaitForSeconds(0.2f);

            spriteRenderer.color = Color.white;
        }

        isColorChanging = false;
    }
}
