/*
 * Drives a patrolling enemy that walks at a fixed speed, turns back at ledges and on contact with
 * ground-layer colliders, and flashes a tint when hit. Each physics step runs the edge check, then
 * the wall check, then applies velocity, so a turn made by either check takes effect in the same
 * step. Arrows call DealDamage and then read health directly to decide on a kill.
 */
using System.Collections;
using UnityEngine;

public class BlueController : MonoBehaviour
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
        // The sign of moveSpeed is the walking direction, and the vertical velocity is set to 0 on
        // every step.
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
        // Negating the speed both turns the enemy around and picks the sprite mirror below:
        // positive speed gives x scale 1, negative gives -1.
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
        // The probe starts 0.01 beyond the leading side of the collider, with the side chosen by
        // the sign of moveSpeed, at the collider's bottom edge; a downward ray of
        // groundCheckDistance that finds no groundLayer collider means a ledge.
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
            // A hit that lands during a running flash still costs health but does not restart the
            // flash.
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
