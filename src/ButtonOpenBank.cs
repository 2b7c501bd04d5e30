/*
 * Shows the player's star balance on the bank button and can animate balance changes by counting
 * the label toward the new value over about two seconds. Changes arrive through the payment
 * system's balance event, which is subscribed in Start and removed in OnDestroy. Counting is only
 * enabled after the bank has been opened from this button. While _counting is set, Update advances
 * the displayed value each frame. AddFakeStars lets callers show a balance offset from the stored
 * one.
 */
using UnityEngine;

public class ButtonOpenBank : ButtonBase
{
    public UISprite spriteBack;
    public UISprite spriteButton;
	public UILabel labelStarsBalance;
    public AudioSource audioSourceCounting;
    /// <summary>
    /// Target length of one count in seconds; the speed is the refill amount divided by this.
    /// </summary>
    private const float COUNTING_DURATION = 2f;
	/// <summary>
	/// Value shown while counting; kept as a float so it can advance by fractional amounts each
	/// frame.
	/// </summary>
	private float _currentStars;
	private int _starsBalance;
    private bool _counting;
    private bool _enableCounting;
    private float _countingSpeed = 1;

    void Start()
    {
        // Subscribed in Start rather than OnEnable, so the handler stays attached while the button
        // is disabled.
        PaymentMain.Instance.StarsBalanceChangedAction += _UpdateBalance;
    }

    protected override void Act()
    {
        base.Act();
        // Only refills that arrive after the bank was opened from here are animated; OnEnable
        // clears this again.
        _enableCounting = true;
        PopupWindowBank w = PopupWindow.GetInstance<PopupWindowBank>(GUIConst.POPUP_BANK_NAME);
        w.Init(hideObjects);
    }

    void OnEnable()
    {
        // Refreshes the label to the stored balance without animating, unless a count is already
        // running.
        _UpdateBalance(0);
        _enableCounting = false;
    }

	void Update()
	{
		if(_counting)
		{
			// Moves toward the target in either direction without overshooting, and stops counting
			// once the two are equal.
			if(_currentStars < _starsBalance)
			{
                _currentStars = Mathf.Min(_currentStars + Time.deltaTime * _countingSpeed, _starsBalance);
				_ChangeLabelText();	
                _PlayCountingSound();
			}
			else if(_currentStars > _starsBalance)
			{
                _currentStars = Mathf.Max(_currentStars - Time.deltaTime * _countingSpeed, _starsBalance);
				_ChangeLabelText();
                _PlayCountingSound();
			}
			else
			{
				_counting = false;
			}
		}
	}

    private void OnDestroy()
    {
        // The handler is only removed while PaymentMain still exists.
        if (!PaymentMain.InstanceIsNull())
        {
            PaymentMain.Instance.StarsBalanceChangedAction -= _UpdateBalance; 
        }
    }

    private void _PlayCountingSound()
    {
        SoundUtil.Instance.PlaySoundLoop(SoundUtil.Instance.CountingStarsSound, 1);
    }

	private void _UpdateBalance(int starsRefill)
	{
		_starsBalance = ProgressUtil.Instance.GetStarsBalance();

		// If a count is already running, only the target changes, and the running animation
		// carries on toward it at its existing speed.
		if(!_counting)
		{
            // A refill counts up from the old balance (new minus refill); e.g. a balance of 150
            // after a refill of 50 counts from 100 at 25 stars per second.
            if (_enableCounting && starsRefill != 0)
            {
                _currentStars = _starsBalance - starsRefill;
                _counting = true;
                _countingSpeed = Mathf.Abs(starsRefill / COUNTING_DURATION);
            }
            else
            {
                _currentStars = _starsBalance; 
                _counting = false;
            }
		}
		_ChangeLabelText();
	}

    public void AddFakeStars(int fakeStars, bool counting = false)
    {
        // The fake amount is added on top of the stored balance, so the label can show stars that
        // are not in the stored balance.
        _starsBalance = ProgressUtil.Instance.GetStarsBalance() + fakeStars;
		if(counting)
		{
            _currentStars = _starsBalance - fakeStars;
			_counting = true;
            _countingSpeed = Mathf.Abs(fakeStars / COUNTING_DURATION);
        }
		else
		{
            _currentStars = _starsBalance;
            _counting = false;
        }
        _ChangeLabelText();
    }

	private void _ChangeLabelText()
	{
		if(labelStarsBalance != null)
		{
			// While counting, the label shows the rounded intermediate value; otherwise it shows
			// the exact target.
			if(_counting)
			{
                labelStarsBalance.SetLocalizedText(Mathf.RoundToInt(_currentStars).ToString());
			}
			else
			{
                labelStarsBalance.SetLocalizedText(_starsBalance.ToString());
			}
		}
	}
}
