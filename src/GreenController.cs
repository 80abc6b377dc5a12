/*
 * Runs a patrolling enemy that walks at a constant speed, reverses at ledges and on contact with
 * ground-layer colliders, and flashes a tint for a moment when damaged. Every physics step checks
 * the ledge, then the wall, then sets velocity, so any reversal applies within that step. Arrows
 * call DealDamage and then read health themselves to decide whether the enemy is killed.
 */
using System.Collections;
using UnityEngine;

public class GreenController : MonoBehaviour
{
    public int health = 10;
    [SerializeField]
    private float moveSpeed = 1f;
    [SerializeField]
    private LayerMask groundLayer;
    [SerializeField]
    private float groundCheckDistance = 0.2f;
    private Rigidbody2D rigidBody;
    private BoxCollider2D boxCollider;
    private SpriteRenderer spriteRenderer;
    private bool isColorChanging = false;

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
        // moveSpeed's sign sets the walking direction, and vertical velocity is reset to 0 each
        // step.
        rigidBody.velocity = new Vector2(moveSpeed, 0);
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
        // Flipping the sign reverses movement and also selects the sprite mirror: positive speed
        // uses x scale 1, negative uses -1.
        moveSpeed *= -1f;

        if (moveSpeed > 0)
        {
            transform.localScale = new Vector2(1, 1);
        }
        else if (moveSpeed < 0)
        {
            transform.localScale = new Vector2(-1, 1);
        }
    }

    void IsAtPlatformEdge()
    {
        // The ray starts 0.01 past whichever side of the collider leads, by the sign of moveSpeed,
        // at its bottom edge; if nothing on groundLayer lies within groundCheckDistance below, the
        // enemy is at a ledge and turns back.
        Vector2 raycastOrigin = new Vector2(transform.position.x + Mathf.Sign(moveSpeed) * (boxCollider.bounds.extents.x + 0.01f), transform.position.y - boxCollider.bounds.extents.y);
        RaycastHit2D hit = Physics2D.Raycast(raycastOrigin, Vector2.down, groundCheckDistance, groundLayer);

        if (hit.collider == null)
        {
            ReverseDirection();
        }
    }

    public void DealDamage()
    {
        health--;
        StartCoroutine(ChangeEnemyColor());
    }

    IEnumerator ChangeEnemyColor()
    {
        if (isColorChanging)
        {
            // Damage taken while a flash is already running still lowers health but does not start
            // a second flash.
            yield break;
        }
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
