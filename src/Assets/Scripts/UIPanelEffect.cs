using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Pools the floating damage numbers and gold pop-ups. A pooled instance counts as free while its
/// GameObject is inactive. A new clone of the template is made only when no free instance exists.
/// </summary>
public class UIPanelEffect : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so Instance is null until this component has awakened, and it refers to
    /// whichever instance awoke last.
    /// </summary>
    private static UIPanelEffect m_instance = null;
    
    [SerializeField] private GameObject m_damage00font52   = null;
    [SerializeField] private GameObject m_damage01font58   = null;
    [SerializeField] private GameObject m_damage02font58   = null;
    [SerializeField] private GameObject m_obBosswarning   = null;
    [SerializeField] private GameObject m_obGoldGet       = null;
    [SerializeField] private GameObject m_obStageNotic     = null;
    [SerializeField] private UILabel    m_strStageNotic   = null;
    
    /// <summary>
    /// The pools only grow. Update deactivates an entry once its clip has finished, which makes it
    /// reusable; nothing is ever removed or destroyed.
    /// </summary>
    List<GEffectContent> m_arrDamage00 = new List<GEffectContent>();
    List<GEffectContent> m_arrDamage01 = new List<GEffectContent>();
    List<GEffectContent> m_arrDamage02 = new List<GEffectContent>();
    List<GEffectContent> m_arrGoldGet  = new List<GEffectContent>();

    public static UIPanelEffect Instance
    {
        get{ return m_instance; }
    }

    void Awake()
    {
        m_instance = this;
    }

    public void CreateDamageFont00(long damage)
    {
        GEffectContent content = null;

        // Takes the first inactive entry. If every entry is still playing, the code below clones a
        // new one.
        foreach(GEffectContent element in m_arrDamage00)
        {
            if(element.gameObject.activeSelf == true)
            {
                continue;
            }
            
            content = element;
            break;
        }
        
        if(content == null)
        {
            GameObject instance     = GameObject.Instantiate(m_damage00font52);
            // The clone is parented beside the template so it draws in the same UI panel. Its
            // scale is reset because reparenting can change localScale.
            instance.transform.parent = m_damage00font52.transform.parent;
            instance.transform.localScale = Vector3.one;
            
            content = instance.GetComponent<GEffectContent>();
            
            m_arrDamage00.Add(content);
        }
        
        // Every damage number appears at this same fixed local position.
        content.gameObject.transform.localPosition = new Vector3(187F,210.0F,-10F);
        content.gameObject.transform.localScale = Vector3.one;
        content.gameObject.SetActive(true);
        
        content.m_strLabel.text = damage.ToString();
        // Stop before Play restarts the clip on a reused instance. That brings normalizedTime back
        // below 1, so Update does not hide the instance on the next frame.
        content.m_anim.Stop();
        content.m_anim.Play();
        
    }

    public void CreateDamageFont01(long damage,bool isSuper)
    {
        GEffectContent content = null;
        // isSuper selects both the pool and the template. Super numbers are also drawn at 1.3x
        // scale.
        List<GEffectContent> target = isSuper ? m_arrDamage02 : m_arrDamage01;
        GameObject         fontObj  = isSuper ? m_damage02font58 : m_damage01font58;
        
        foreach(GEffectContent element in target)
            {
                if(element.gameObject.activeSelf == true)
                {
                    continue;
                }
                
                content = element;
                break;
            }
        
        if(content == null)
        {
            GameObject instance     = GameObject.Instantiate(fontObj);
            // Both variants share the parent of the non-super template.
            instance.transform.parent = m_damage01font58.transform.parent;
            instance.transform.localScale = Vector3.one;
            
            content = instance.GetComponent<GEffectContent>();

            if(isSuper)
                m_arrDamage02.Add(content);
            else
                m_arrDamage01.Add(content);
        }
        
        content.gameObject.transform.localPosition = new Vector3(187F,210.0F,-10F);
        content.gameObject.transform.localScale = isSuper ? new Vector3(1.3F,1.3F,1.3F) : Vector3.one;
        content.gameObject.SetActive(true);
        
        content.m_strLabel.text = damage.ToString();
        content.m_anim.Stop();
        content.m_anim.Play();
        
    }

    public void CreateGoldGet(long gold,Vector3 pos)
    {
        GEffectContent content = null;
        
        foreach(GEffectContent element in m_arrGoldGet)
        {
            if(element.gameObject.activeSelf == true)
            {
                continue;
            }
            
            content = element;
            break;
        }
        
        if(content == null)
        {
            GameObject instance     = GameObject.Instantiate(m_obGoldGet);
            instance.transform.parent = m_obGoldGet.transform.parent;
            instance.transform.localScale = Vector3.one;
            
            content = instance.GetComponent<GEffectContent>();
            
            m_arrGoldGet.Add(content);
        }

        // pos arrives in viewport coordinates (0..1) of the first game camera. It is converted to
        // world space, then into the local space of the pop-up's parent. z is flattened to 0 to
        // keep it on the UI plane.
        pos = GameRuns.Instance.m_camera[0].ViewportToWorldPoint(pos);
        pos = content.transform.parent.InverseTransformPoint(pos);
        pos.z = 0.0F;

        content.gameObject.transform.localPosition = pos;
        content.gameObject.transform.localScale = Vector3.one;
        content.gameObject.SetActive(true);
        
        content.m_strLabel.text = gold.ToString();
        content.m_anim.Stop();
        content.m_anim.Play();
    }

    void Update()
    {
        UpdateDamageFont00();
        UpdateDamageFont01();
        UpdateGoldGet();
    }

    private void UpdateDamageFont00()
    {
        for(int i = 0; i < m_arrDamage00.Count; ++i)
        {
            GEffectContent content = m_arrDamage00[i];

            if(content.gameObject.activeSelf == false) {
                continue;
            }
            
            // A normalizedTime of 1 or more means one full play of the Animation's assigned clip
            // has ended.
            bool complete = content.m_anim[content.m_anim.clip.name].normalizedTime >= 1F;

            if(complete) 
            {
                content.gameObject.SetActive(false);
            }
        }
    }

    private void UpdateDamageFont01()
    {
        for(int i = 0; i < m_arrDamage01.Count; ++i)
        {
            GEffectContent content = m_arrDamage01[i];
            
            if(content.gameObject.activeSelf == false) {
                continue;
            }
            
            bool complete = content.m_anim[content.m_anim.clip.name].normalizedTime >= 1F;
            
            if(complete) 
            {
                content.gameObject.SetActive(false);
            }
        }

        for(int i = 0; i < m_arrDamage02.Count; ++i)
        {
            GEffectContent content = m_arrDamage02[i];

            if(content.gameObject.activeSelf == true && content.m_anim[content.m_anim.clip.name].normalizedTime >= 1F)
            {
                content.gameObject.SetActive(false);
            }
        }
    }

    private void UpdateGoldGet()
    {
        for(int i = 0; i < m_arrGoldGet.Count; ++i)
        {
            GEffectContent content = m_arrGoldGet[i];
            
            if(content.gameObject.activeSelf == false) {
                continue;
            }
            
            bool complete = content.m_anim[content.m_anim.clip.name].normalizedTime >= 1F;
            
            if(complete) 
            {
                content.gameObject.SetActive(false);
            }
        }
    }

    public void ShowBossWarning()
    {
        m_obBosswarning.SetActive(true);
    }

    public void ShowStageNotic()
    {
        m_obStageNotic.SetActive(true);
        // The stage is stored zero-based, so stage 0 is shown as "FLOOR 1".
        m_strStageNotic.text = "FLOOR " + (GameDefine.Define._stage.Int + 1);
    }

}
