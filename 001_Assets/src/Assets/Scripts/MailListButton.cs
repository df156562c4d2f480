/*
 * Shows one mail entry as a row: sender, subject, send time, time left, attachment summary and a
 * new-mail highlight. The read, delete and take-attachment buttons send the stored mail to the
 * client. Set enables the row, so a hidden row can be reused, and OnDisable drops the stored mail.
 */
using System;
using NUtility.Shared;
using TMPro;
using ThePit.Logic.Players;
using Brarator.Unity;
using UnityEngine;
using UnityEngine.UI;

public class MailListButton : SbBehaviour
{
  public TextMeshProUGUI SenderNameText;
  public TextMeshProUGUI SubjectText;
  public TextMeshProUGUI TimeText;
  public TextMeshProUGUI ExpiresText;
  public TextMeshProUGUI SilversText;
  public GameObject TakeAttachmentButton;
  public Image ButtonForeground;
  
  private MailItem _mail;

  private void Awake()
  {
    SenderNameText.text = string.Empty;
    SubjectText.text = string.Empty;
    TimeText.text = string.Empty;
    ExpiresText.text = string.Empty;
    SilversText.text = string.Empty;
    TakeAttachmentButton.Disable();
  }
  private void OnDisable()
  {
    _mail = null;
  }

  public void Set(MailItem mail)
  {
    this.Enable();
    _mail = mail;
    // Mail with no sender is shown as from the server.
    SenderNameText.text = "From: " + (mail.Sender == null ? "SERVER" : mail.Sender.Name);
    SubjectText.text = mail.Subject;
    TimeText.text = TimeHelper.GetLongDisplayTime(mail.SendTimeUtc);
    var expireSeconds = (mail.GetExpireTimeSeconds(DateTime.UtcNow));
    // Under a minute shows a warning, over a day shows days, and anything else shows hours; 172800
    // seconds shows "2.0 Days", 7200 shows "2.0 Hours", and exactly 86400 still shows hours.
    if (expireSeconds < 60)
      ExpiresText.text = "Expires Soon!";
    else if (expireSeconds > 86400)
      ExpiresText.text = "Expires in " + (expireSeconds / 60 / 60 / 24).ToString("0.0") + " Days";
    else
      ExpiresText.text = "Expires in " + (expireSeconds / 60 / 60).ToString("0.0") + " Hours";

    if (mail.Silvers > 0 && mail.AttachedItem != null)
      SilversText.text = "ITEM and " + mail.Silvers.ToString("#,0") + " Silvers";
    else if (mail.Silvers > 0)
      SilversText.text = mail.Silvers.ToString("#,0") + " Silvers";
    else if (mail.AttachedItem != null)
      SilversText.text = "ITEM";
    else
      SilversText.text = string.Empty;
    
    // The take button follows HasAttachment, not the silver and item checks above.
    TakeAttachmentButton.SetEnabled(mail.HasAttachment);
    ButtonForeground.color = mail.IsNew ?
      SbManager<UiManager>.Instance.UiForegroundTogglesOn :
      SbManager<UiManager>.Instance.UiForegroundTogglesOff;
  }

  public void OnClick_Read()
  {
    ClientManager.Client.DoMailRead(_mail);
  }
  public void OnClick_Delete()
  {
    ClientManager.Client.DoMailDelete(_mail);
  }
  public void OnClick_TakeAttachment()
  {
    ClientManager.Client.DoMailTakeAttachment(_mail);
  }
}
