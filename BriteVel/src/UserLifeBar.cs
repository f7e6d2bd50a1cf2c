/*
 * Animates a circular life meter: the bar fill, a rotating cut marker, a point light whose child
 * images fade in and out, a screen shake and a damage background flash. The three SetLifeAmount
 * overloads start a damage or heal coroutine through StartLifeAnim, which stops the previous one
 * so only one animation runs at a time. _animated and _lifeTarget let an interrupting call start
 * from the earlier target rather than the partly drawn fill, so quick hits add up. Once the fill
 * settles, the bar is recoloured red below half life and yellow otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UserLifeBar : MonoBehaviour {

    [SerializeField]
    private RectTransform _hearth;

    [SerializeField]
    private RawImage _lifeLine;

    [SerializeField]
    private Image _lifeBar;

    [SerializeField]
    private RectTransform _lifeBarCut;

    [SerializeField]
    private Graphic[] _colorChange;

    [SerializeField]
    private GameObject _pointLight;
    private RectTransform _pointLightRT;

    [SerializeField]
    private Image _userPicture;

    [SerializeField]
    private Sprite _regularsprite;

    [SerializeField]
    private Sprite _hurtsprite;


    /// <summary>
    /// Image components of the point light's direct children, collected in Awake; the animations
    /// drive their alpha.
    /// </summary>
    private List<Image> _imageAlpha = new List<Image>();

    [Range(0, 1)]
    public float lifeAmount = 1;
    public Color normalColor;
    public Color damageColor;
    /// <summary>
    /// Indexed in step with _colorChange, so each array needs at least _colorChange.Length entries.
    /// </summary>
    public Color[] colorStateYellow;
    public Color[] colorStateRed;
    public SpriteRenderer damageAlertBg;
    private Color _dmgColor;

    private float shakeAmt;
    private Vector2 _origin;
    /// <summary>
    /// Stays true after an interrupted coroutine, because StopCoroutine skips the line that clears
    /// it.
    /// </summary>
    private bool _animated;
    private float _lifeTarget;
    private Coroutine _lifeAnim;
    private RectTransform _rt;
    public ParticleSystem[] _particles;
    
    private float _heartSignalSpeed = 0.3f;

    void Awake() {
        _rt = gameObject.GetComponent<RectTransform>();
        // Kept so the shake offset can be undone after each damage animation.
        _origin = _rt.anchoredPosition;
        // Original alert colour, restored at the end of every animation.
        _dmgColor = damageAlertBg.color;
        _pointLightRT = _pointLight.GetComponent<RectTransform>();

        for (int i = 0; i < _pointLight.transform.childCount; i++) {
            if (_pointLight.transform.GetChild(i).GetComponent<Image>() != null)
                _imageAlpha.Add(_pointLight.transform.GetChild(i).GetComponent<Image>());
        }
    }

 

    public void SetLifeAmount()
    {
        // Applies a fixed damage of 0.1 of the full bar.
        StartLifeAnim(AnimateLifeAmount(0.1f));
    }

    public void SetLifeAmount(float value, bool enemyCard)
    {
        StartLifeAnim(AnimateLifeAmount(value));
        if (enemyCard) {
            ParticlesIE();
        }
    }

    /// <summary>
    /// The single-float overload heals; the two-argument overload damages.
    /// </summary>
    public void SetLifeAmount(float value)
    {
        StartLifeAnim(AnimateLifeAmountHeal(value));
    }

    private void StartLifeAnim(System.Collections.IEnumerator anim) {
        if (_lifeAnim != null) StopCoroutine(_lifeAnim);
        _lifeAnim = StartCoroutine(anim);
    }

    void ParticlesIE() {
        for (int i = 0; i < _particles.Length; i++) {
            _particles[i].Play();
        }
    }

    System.Collections.IEnumerator AnimateLifeAmountHeal(float heal) {
        // If a damage animation aiming at 0.6 was stopped with the fill at 0.7, a heal of 0.2
        // starts from 0.6 and aims at 0.8.
        float from = _animated ? _lifeTarget : _lifeBar.fillAmount;
        _animated = true;

        _heartSignalSpeed += 0.2f;

        float t = 0;
        float speed = 0.1f;
        float lifeleft;
        // A heal of 1 or more always restores the bar to full.
        if (heal < 1f)
        {
            lifeleft = Mathf.Min(from + heal, 1f);
        }
        else
        {
            lifeleft = 1;
        }
        
        Vector3 rot = new Vector3(0, 0, 0);
        float normalize = 0;
        // The marker angle starts at 360 plus the fill's share of a turn and eases to 360, so
        // normalize falls toward 1.
        rot.z += 360 + (_lifeBar.fillAmount * 360);

        // Anything at or below 0.05 counts as empty.
        if (lifeleft <= 0.05f) lifeleft = 0;

        Color fromDamageColor = new Color(damageAlertBg.color.r, damageAlertBg.color.g, damageAlertBg.color.b, 1);
        _lifeTarget = lifeleft;
        _userPicture.sprite = _regularsprite;
        while (_lifeBar.fillAmount < lifeleft - 0.01f)
        {
            t += Time.deltaTime * speed;

            // Each frame moves a fraction t of the remaining distance, and t grows by 0.1 per
            // second. The loop stops within 0.01 of the target, and the fill is then snapped to
            // it.
            _lifeBar.fillAmount = Mathf.Lerp(_lifeBar.fillAmount, lifeleft, t);

            _lifeBarCut.rotation = Quaternion.Euler(new Vector3(0, 0, (_lifeBar.fillAmount * 360) * (-1)));

            rot.z = Mathf.Lerp(rot.z, 360, t);
            normalize = rot.z / 360;
            _pointLightRT.rotation = Quaternion.Euler(rot);

            for (int i = 0; i < _imageAlpha.Count; i++)
            {
                _imageAlpha[i].color = new Color(_imageAlpha[i].color.r, _imageAlpha[i].color.g, _imageAlpha[i].color.b, normalize);
            }
            yield return null;
        }

        damageAlertBg.color = _dmgColor;
        _rt.anchoredPosition = _origin;
        _lifeBar.fillAmount = lifeleft;

        int count = _colorChange.Length;

        // For example, a result of 0.45 turns the bar red and 0.5 turns it yellow.
        if (lifeleft < 0.5f)
        {
            for (int i = 0; i < count; i++)
                _colorChange[i].color = colorStateRed[i];
        }
        else
        {
            for (int i = 0; i < count; i++)
                _colorChange[i].color = colorStateYellow[i];
        }

        float a = 1;
        t = 0;
        // Fades the point light images from alpha 1 until alpha drops to 0.05 or below.
        while (a > 0.05f)
        {
            t += Time.deltaTime * speed;
            a = Mathf.Lerp(a, 0, t);

            for (int i = 0; i < _imageAlpha.Count; i++)
            {
                _imageAlpha[i].color = new Color(_imageAlpha[i].color.r, _imageAlpha[i].color.g, _imageAlpha[i].color.b, a);
            }
            yield return null;
        }

        _animated = false;

        if (_lifeBar.fillAmount <= 0.05f)
        {
            // This also stops every other coroutine running on this component.
            StopAllCoroutines();
        }
    }

    System.Collections.IEnumerator AnimateLifeAmount(float dmg){
        float from = _animated ? _lifeTarget : _lifeBar.fillAmount;
     	_animated = true;

        _heartSignalSpeed += 0.2f;

        float t = 0;
        float speed = 0.1f;
        // A result at or below 0.05, including a negative one, becomes 0: from 0.3, 0.5 damage
        // gives -0.2, which becomes 0.
        float lifeleft = from - dmg;
        Vector3 rot   = new Vector3(0, 0, 0);
        float normalize = 0;
        // For a fill of 0.8 the angle starts at 72 and eases to 360, so the images' alpha rises
        // from 0.2 toward 1.
        rot.z += 360 - (_lifeBar.fillAmount * 360);

        if (lifeleft <= 0.05f) lifeleft = 0;

        Color fromDamageColor = new Color(damageAlertBg.color.r, damageAlertBg.color.g, damageAlertBg.color.b, 1);

        _lifeTarget = lifeleft;
        _userPicture.sprite = _hurtsprite;

        while (_lifeBar.fillAmount > lifeleft + 0.01f)
        {
            
            t += Time.deltaTime * speed;

            _lifeBar.fillAmount = Mathf.Lerp(_lifeBar.fillAmount, lifeleft, t);

            _lifeBarCut.rotation = Quaternion.Euler(new Vector3(0, 0, (_lifeBar.fillAmount * 360) * (-1)));

            rot.z = Mathf.Lerp(rot.z, 360, t);
            normalize = rot.z / 360;
            _pointLightRT.rotation = Quaternion.Euler(rot);
     
            for (int i = 0; i < _imageAlpha.Count; i++)
            {
                _imageAlpha[i].color = new Color(_imageAlpha[i].color.r, _imageAlpha[i].color.g, _imageAlpha[i].color.b, normalize);
            }

            // Shake strength falls from 3 to 0 at twenty times the fill rate, ending once t
            // reaches 0.05.
            shakeAmt = Mathf.Lerp(3, 0, t * 20);

            // The random offset lies in [-shakeAmt, shakeAmt] and builds on the current position
            // on both axes; _origin is restored after the loop.
            float quakeAmt = Random.value * shakeAmt*2 - shakeAmt;
            _rt.anchoredPosition = new Vector2(_rt.anchoredPosition.x + quakeAmt, _rt.anchoredPosition.y + quakeAmt);

            // Flashes from an opaque copy of the alert colour back to the stored colour, ten times
            // faster than the fill.
            damageAlertBg.color = Color.Lerp(fromDamageColor, _dmgColor, t * 10);

            yield return null;
        }


        _userPicture.sprite = _regularsprite;
        damageAlertBg.color = _dmgColor;
        _rt.anchoredPosition = _origin;
        _lifeBar.fillAmount = lifeleft;

        int count = _colorChange.Length;

        if(lifeleft < 0.5f){
            for(int i =0; i < count; i++)
                _colorChange[i].color = colorStateRed[i];
        }else{
            for(int i =0; i < count; i++)
                _colorChange[i].color = colorStateYellow[i];
        }

        float a = 1;
        t = 0;
        while(a > 0.05f){
            t += Time.deltaTime * speed;
            a = Mathf.Lerp(a, 0, t);

            for (int i = 0; i < _imageAlpha.Count; i++)
            {
                _imageAlpha[i].color = new Color(_imageAlpha[i].color.r, _imageAlpha[i].color.g, _imageAlpha[i].color.b, a);
            }
            yield return null;
        }

        _animated = false;

        if (_lifeBar.fillAmount <= 0.05f)
        {
            StopAllCoroutines();
        }
    }
}
