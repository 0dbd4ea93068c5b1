/*
 * Plays frame-by-frame sprite animations on a SpriteRenderer or UI Image on the same object. Each
 * animation either carries its own sprites or lists indices into the selected atlas.
 * animationLength and setFrame pick the source the same way, using the animation's own frames
 * first. Update advances frames from accumulated time while m_CurrentFrame is non-negative. Stop
 * sets it to -1, which is also what isPlaying reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AnimatedSprite : MonoBehaviour {

	[System.Serializable]
	public class AnimatedSpriteAnimation
	{

		public string m_Name;
		public Sprite[] m_Frames;
		public int[] m_FrameIndices;
		public bool m_Loop;
		public int m_LoopFrom;
		public float m_FPS = 30;
	}

	[System.Serializable]
	public class SpriteAtlas
	{
		public string name;
		public Sprite[] m_Frames;
	}

	public float m_FPS = 30;
	public bool m_Autoplay;
	public AnimatedSpriteAnimation[] m_Animations;
	public List<SpriteAtlas> m_Atlases;

	SpriteRenderer m_SpriteRenderer;
	Image m_Image;
	float m_Timer;

	string m_CurrentAnimationName;
	AnimatedSpriteAnimation m_CurrentAnimation;
	int m_CurrentFrame = -1;
	int m_CurrentAtlas = 0;

	void Awake()
	{
		m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer> ();
		m_Image = gameObject.GetComponent<Image> ();
		   
		// Requires at least one animation; the first stays current until Play finds a named match.
		m_CurrentAnimation = m_Animations [0];

		setFrame (0);
		Stop ();
	}

	// Use this for initialization
	void Start () {
		if (m_Autoplay) {
			Play ();
		}
	}

	public void Play(string name = null) {

		if (name != m_CurrentAnimationName) {
			
			//set animation
			m_CurrentAnimationName = name;

			for (int i = 0; i < m_Animations.Length; ++i) {
				if (m_Animations [i].m_Name == name) {
					m_CurrentAnimation = m_Animations [i];
					break;
				}
			}	
		}

		//switch to this fps
		m_FPS = currentAnimation.m_FPS;

		m_Timer = 0;
		setFrame (0);
	}

	public bool isPlaying
	{
		get {
			return m_CurrentFrame >= 0;
		}
	}

	public int currentFrameIndex
	{
		get {
			return m_CurrentFrame;
		}
	}

	public void Stop() {
	
		m_CurrentFrame = -1;
		m_Timer = 0;
	}

	public AnimatedSpriteAnimation currentAnimation {

		get {
			return m_CurrentAnimation;
		}
	}

	// Update is called once per frame
	void Update () {

		if (m_CurrentFrame >= 0) {

			updateFrame (Time.deltaTime);
		}
	}

	void updateFrame(float delta) {

		m_Timer += delta;

		//1 second / fps
		float SPF = 1.0f / m_FPS;

		// Carries leftover time forward: at 30 FPS a step is about 0.033 s, so a 0.05 s frame
		// advances one frame and keeps about 0.017 s for the next.
		while (m_Timer > SPF) {

			m_Timer -= SPF;

			int nextFrame = m_CurrentFrame + 1;

			//animation is not done
			if (nextFrame < animationLength) {

				setFrame (nextFrame);

			} else 
			//animation is completed
			{
				//loop	
				if (currentAnimation.m_Loop) {
					
					setFrame (currentAnimation.m_LoopFrom);

				} 
				else
				{
					// setFrame clamps this to the last frame, so a finished one-shot animation
					// stays on its final sprite while Stop marks it as not playing.
					setFrame (nextFrame);
					
					Stop();
				}

			}

		}

	}

	public void setAtlas (string atlasName) {
	
		m_CurrentAtlas = m_Atlases.FindIndex (x => x.name == atlasName);
	}

	int animationLength
	{
		get {

			if (currentAnimation.m_Frames != null && currentAnimation.m_Frames.Length > 0) {
				return currentAnimation.m_Frames.Length;
			}

			return currentAnimation.m_FrameIndices.Length;
		}
	}

	void setFrame(int frame) {
		
		// Clamps into range, so frame 12 of a 10-frame animation shows frame 9.
		m_CurrentFrame = Mathf.Clamp (frame, 0, animationLength - 1);

		Sprite sprite = null;

		bool hasFrame = false;

		//if animation has own frames, use them
		if (currentAnimation.m_Frames != null && currentAnimation.m_Frames.Length > 0) {

			sprite = currentAnimation.m_Frames [m_CurrentFrame];
			// A null slot in the own frames hides the renderer or image instead of showing a blank
			// sprite; atlas frames are always shown.
			hasFrame = currentAnimation.m_Frames [m_CurrentFrame] != null;

		} 
		//else take frames from atlas
		else {

			sprite = m_Atlases[m_CurrentAtlas].m_Frames [ currentAnimation.m_FrameIndices[m_CurrentFrame] ];	
			hasFrame = true;
		}


		//set frame
		if (m_SpriteRenderer != null) {
			
			m_SpriteRenderer.sprite = sprite;
			m_SpriteRenderer.enabled = hasFrame;
		}

		if (m_Image != null) {
			
			m_Image.sprite = sprite;
			m_Image.enabled = hasFrame;
		}
	}
}
