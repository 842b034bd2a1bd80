/*
 * Cycles the attached Projector's material _ShadowTex through frames, one frame every 1/fps
 * seconds, starting immediately and wrapping after the last frame.
 */
using UnityEngine;

public class AnimatedProjector : MonoBehaviour
{
  public Texture2D[] frames;
  public float fps = 30.0f;
  private int frameIndex;
  private Projector projector;
  
  void Start()
  {
    projector = GetComponent<Projector>();
    NextFrame();
    InvokeRepeating("NextFrame", 1/fps, 1/fps);
  }
  
  void NextFrame()
  {
    projector.material.SetTexture("_ShadowTex", frames[frameIndex]);
    frameIndex = (frameIndex + 1) % frames.Length;
  }
}
