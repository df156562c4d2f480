/*
 * Displays one mail item: its sender, a composed body text, and any attached silvers or item. It
 * also offers reply, delete, take-attachment and inspect actions. Set clears the panel, stores the
 * mail and repaints. Each repaint first swaps in the player's mailbox copy of the same mail, so
 * changes such as a taken attachment show up. Hiding blanks every text field and the icon and
 * drops the stored mail.
 */
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;
using NUtility.Shared;
using Brarator.Unity;

[AddComponentMenu("")]
public class ReadMailPanel : DirePanelBase
{
	public ScrollRect BodyScroll;
	
	public UnityEngine.GameObject AttachedSilversContainer;
	public UnityEngine.GameObject AttachedItemContainer;
	public UnityEngine.GameObject AttachmentContainer;
	
	public TextMeshProUGUI AttachedSilversText;
	public TextMeshProUGUI AttachedItemNameText;
	public TextMeshProUGUI AttachedItemSubtitleText;
	public TextMeshProUGUI AttachedItemLevelText;
	public TextMeshProUGUI AttachedItemRarityText;
	public TextMeshProUGUI SenderNameText;
	public TextMeshProUGUI BodyText;
	
	public Image AttachedItemIcon;

	/// <summary>
	/// Mail currently shown. It is null after Reset, and that makes OnPanelUpdate hide the panel.
	/// </summary>
	private MailItem _mail;
	
	public void Set(MailItem mail)
	{
		// Reset runs before the mail is stored because Reset also sets _mail to null.
		Reset();
		_mail = mail;
		OnPanelUpdate();
	}
	
	private void Reset()
	{
		BodyScroll.verticalNormalizedPosition = 1f;
		
		AttachmentContainer.Disable();
		AttachedSilversContainer.Disable();
		AttachedItemContainer.Disable();
		
		AttachedSilversText.text = string.Empty;
		AttachedItemNameText.text = string.Empty;
		AttachedItemSubtitleText.text = string.Empty;
		AttachedItemLevelText.text = string.Empty;
		AttachedItemRarityText.text = string.Empty;
		SenderNameText.text = string.Empty;
		BodyText.text = string.Empty;
		AttachedItemIcon.sprite = null;
		
		_mail = null;
	}

	protected override void OnPanelAwake()
	{
		Reset();
	}

	protected override void OnPanelStart()
	{
		
	}

	protected override void OnPanelDestroy()
	{
		
	}

	protected override void OnPanelShow()
	{
		
	}

	protected override void OnPanelHide()
	{	
		Reset();
	}

	protected override void OnPanelUpdate()
	{
		var player = ClientManager.MyPlayer;
		
		// Without a mail or a logged-in player there is nothing to draw, so the panel closes
		// itself.
		if (_mail is null || player is null)
		{
			Hide();
			return;
		}

		// Looks the mail up by Id. If the mailbox returns nothing, the copy already held keeps
		// being shown.
		var updatedMail = player.ClientMailbox.Get(_mail.Id);
		if (updatedMail is not null)
		{
			_mail = updatedMail;
		}

		SenderNameText.text = _mail.Sender is null ? "- No Sender -" : _mail.Sender.Name;
		BodyText.text = BuildContents(_mail);

		if (_mail.HasAttachment)
		{
			AttachmentContainer.Enable();

			// The "#,0" format groups thousands with no decimals, using the current culture's
			// separator. For example, 12500 shows as "12,500 Silvers".
			if (_mail.Silvers > 0)
			{
				AttachedSilversContainer.Enable();
				AttachedSilversText.text = _mail.Silvers.ToString("#,0") + " Silvers";
			}
			else
			{
				AttachedSilversContainer.Disable();
			}

			var attachment = _mail.AttachedItem;
			
			if (attachment is not null)
			{
				AttachedItemContainer.Enable();
				// One rarity colour tints the item name, the rarity label and the icon together.
				var color = UiManager.GetColor(attachment.Rarity);
				AttachedItemNameText.text = attachment.Name;
				AttachedItemNameText.color = color;
				AttachedItemSubtitleText.text = attachment.GetCategoryDescription();
				AttachedItemLevelText.text = "Level " + attachment.Level;
				AttachedItemRarityText.text = attachment.Rarity.GetItemName() + " (" + attachment.Rarity + ")";
				AttachedItemRarityText.color = color;
				AttachedItemIcon.sprite = DireSpriteManager.Get(attachment);
				AttachedItemIcon.color = color;
			}
			else
			{
				AttachedItemContainer.Disable();
			}
		}
		else
		{
			AttachmentContainer.Disable();
		}
	}

	public void OnClick_Sender()
	{
		UiManager.Inspect(_mail.Sender);
	}

	public void OnClick_Reply()
	{
		if (_mail.Sender is not null)
		{
			var panel = PanelManager.ShowPanel<CreateMailPanel>();
			panel.Set(_mail.Sender);
			
			// Avoids stacking prefixes: "Re: Hello" is kept as is, while "Hello" becomes "Re:
			// Hello".
			if (_mail.Subject.StartsWith("Re: "))
			{
				panel.SubjectText = _mail.Subject;
			}
			else
			{
				panel.SubjectText = "Re: " + _mail.Subject;
			}
		}
		else
		{
			PopupManager.Show("Reply Failed", "Mail was not sent by anyone to reply to!");
		}
	}
	
	public void OnClick_Delete()
	{
		ClientManager.Client.DoMailDelete(_mail);
		// The panel hides right after the delete request is sent, without waiting for any
		// response.
		Hide();
	}

	public void OnClick_TakeAttached()
	{
		ClientManager.Client.DoMailTakeAttachment(_mail);
	}

	public void OnClick_InspectItem()
	{
		UiManager.Inspect(_mail.AttachedItem);
	}

	private static string BuildContents(MailItem mail)
	{
		var player = ClientManager.MyPlayer;

		// The From line is left out entirely when there is no sender. The body follows a blank
		// line after the subject.
		var result =
			(mail.Sender is null ? string.Empty : "From: " + mail.Sender.Name + "\n") +
			"To: " + player.Name + "\n" +
			mail.SendTimeUtc.GetLongDisplayTime() +
			"\nSubject: " + mail.Subject +
			"\n\n" + mail.BodyTemp;
		
		// The attachment summary is repeated in the body text. It includes the item's condition,
		// which the attachment widgets do not show.
		if (mail.HasAttachment)
		{
			result += "\n\nAttached:";

			if (mail.Silvers > 0)
			{
				result += "\n" + mail.Silvers.ToString("#,0") + " Silvers\n";
			}

			var item = mail.AttachedItem;
			if (item is not null)
			{
				result += "\n[" + item.Name + "]" +
				          "\nLevel " + item.Level + " " + item.Rarity.GetItemName() + " (" + item.Rarity + ")" +
				          "\n" + item.GetCategoryDescription() + 
				          "\n" + item.Condition + " / " + item.MaxCondition + " Condition";
			}
		}

		return result;
	}
}
