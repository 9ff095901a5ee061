using UnityEngine;

// Effect played once: plays the Animation's default clip on this object; the clip's AnimationEvent "OnAnimationEvent" is the event;
// ends at the clip's length, then destroys itself (clip wrapMode Loop: never ends; no Animation: event at 0.5 s, end at 1 s).
public class OnceAnimation : MonoBehaviour
{
	public delegate void onAnimationDelegate(string strName);

	public onAnimationDelegate onEndAnimation;
	public onAnimationDelegate onEventAnimation;
	public GameObject m_obFollowObject;

	float m_timer;
	float m_eventTime = -1.0f;
	float m_length = 1.0f;
	bool m_isEvent;
	bool m_isEnd;
	bool m_isLoop;
	GameObject m_followed;
	Vector3 m_offset;

	void Start()
	{
		Animation anim = GetComponent<Animation>();
		if (anim != null && anim.clip != null)
		{
			m_length = anim.clip.length;
			m_isLoop = anim.clip.wrapMode == WrapMode.Loop;
			anim.Play();
		}
		else
		{
			m_eventTime = 0.5f;
		}
	}

	void Update()
	{
		m_timer += Time.deltaTime;
		if (m_eventTime >= 0.0f && m_timer >= m_eventTime) OnAnimationEvent();
		if (!m_isLoop && m_timer >= m_length) EndAnimation();
	}

	void LateUpdate()
	{
		if (m_obFollowObject == null) return;
		if (m_followed != m_obFollowObject)
		{
			m_followed = m_obFollowObject;
			m_offset = transform.localPosition - m_obFollowObject.transform.localPosition;
		}
		transform.localPosition = m_obFollowObject.transform.localPosition + m_offset;
	}

	/// <summary> the clip's event (SendMessage) </summary>
	void OnAnimationEvent()
	{
		if (m_isEvent) return;
		m_isEvent = true;

		if (onEventAnimation != null) onEventAnimation(gameObject.name);
		if (GameRuns.Instance != null) GameRuns.Instance.gameObject.SendMessage("OnceAnimationEvent", gameObject.name);
	}

	void EndAnimation()
	{
		if (m_isEnd) return;
		m_isEnd = true;
		OnAnimationEvent();	// a clip without its event still completes (evolution)

		if (onEndAnimation != null) onEndAnimation(gameObject.name);
		if (GameRuns.Instance != null) GameRuns.Instance.gameObject.SendMessage("EndAnimation", gameObject.name);
		Destroy(gameObject);
	}
}
