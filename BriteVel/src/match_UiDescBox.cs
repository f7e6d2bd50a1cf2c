/*
 * Pooled tooltip box that shows a title and description next to a point, either for a card skill
 * or for free text. Each ShowDescBox places the box with AddOffSet and cancels earlier pending
 * calls. After a delay (1.5 s for skills, 0.5 s for text) it invokes ScaleDescBox to give the box
 * its size and ShowDetails to fade the text in. HideDescBox, hovering the box, or a coming scene
 * change return it to ObjPoolManager, and type2 picks the pool and the text colour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using NorriFen;

	public class match_UiDescBox : MonoBehaviour
	{
		public Text title;
		public Text description;
		public Image textBoxImg;
		private WaitForSeconds waitTime = new WaitForSeconds(0.025f);
		public float sizeModifier =1;
		private Tween scale;

		/// <summary>
		/// The skill overload sets this to true when it receives a nonzero skill type, and nothing
		/// in this class sets it back to false. When true, the text is yellow and the box goes to
		/// the DescriptionBox2 pool.
		/// </summary>
		private bool type2;
		private int maxskill;
		private float waitTimeToShow=1;

		
		private WaitForSeconds alphaWait =  new WaitForSeconds(0.25f);

		private void Awake()
		{
			all_SceneController.OnSceneWillChange += OnSceneWillChange;
		}

		public void ShowDescBox(Vector3 position, 
							float offset = 0,
							float sizeModifier = 1, 
							BoxPosition placement = BoxPosition.Above,
							Card selectedCard = null, 
							int skillnumber = 0, 
							int totalskills = 0, 
							Card.CardSkillType skillType = 0)
		{
			maxskill = totalskills;
			if (skillType != 0)
			{
				type2 = true;
			}
			gameObject.transform.localPosition = position + AddOffSet(offset, placement, skillnumber);
			// The stored size is 10% larger than requested, so 1 becomes 1.1. ScaleDescBox applies
			// it later.
			this.sizeModifier = sizeModifier * 1.1f;
			// Clearing pending invokes first stops the delayed scale and fade of a previous show
			// from firing on top of this one.
			CancelInvoke();
			Invoke("ScaleDescBox", 1.5f);
			Invoke("ShowDetails", 1.5f);
			if (skillType == 0)
			{
				// With skillType 0 the title comes from the card itself, so selectedCard must be
				// non-null and skillnumber must be a valid index into its skills.
				TitletoSkillType(selectedCard.GetCardSkills()[skillnumber].skillType, selectedCard);
			}
			else
			{
				TitletoSkillType(skillType);
			}

		}

		public void ShowDescBox(Vector3 position,
								float offset = 0,
								float sizeModifier = 1,
								BoxPosition placement = BoxPosition.Above,
								string desc = "",
								string titleOverload = "")
		{
			CancelInvoke();
			gameObject.transform.localPosition = position + AddOffSet(offset, placement);
			this.sizeModifier = sizeModifier * 1.1f;
			title.text = titleOverload;
			description.text = desc;
		Invoke("ScaleDescBox", 0.5f);
			Invoke("ShowDetails", 0.5f);
		}




		/// <summary>
		/// The offset is first scaled by 1.2, so 10 becomes 12. Oddnumber with 5 skills has middle
		/// 2 and maps skills 0 to 4 to multipliers 1, 2, 0, -1, -2 on offset*0.5. Evennumber with 4
		/// skills has middle 2 and maps skills 0 to 3 to 1, 2, -1, -2 on offset*0.25. The text
		/// overload leaves the multiplier at 1.
		/// </summary>
		Vector3 AddOffSet(float offset,BoxPosition pos, int offsetmultiplier=1)
		{
			offset *= 1.2f;
			switch (pos)
			{
				case BoxPosition.Above:
					return new Vector3(0, offset);
				case BoxPosition.Below:
					return new Vector3(0, -offset);
				case BoxPosition.Right:
					return new Vector3(offset, 0);
				case BoxPosition.Left:
					return new Vector3(-offset, 0);

				case BoxPosition.UpperRight:
					return new Vector3(offset, offset * 0.25f);
				case BoxPosition.UpperLeft:
					return new Vector3(-offset, offset * 0.25f);
				case BoxPosition.LowerRight:
					return new Vector3(offset, -offset * 0.25f);
				case BoxPosition.LowerLeft:
					return new Vector3(-offset, -offset * 0.25f);


				case BoxPosition.Oddnumber:
					int middle = (maxskill - 1) / 2;
					if(offsetmultiplier < middle)
					{
						offsetmultiplier += 1;
					}
					else if(offsetmultiplier == middle)
					{
						offsetmultiplier = 0;
					}
					else
					{
						offsetmultiplier = -offsetmultiplier + middle;
					}

					return new Vector3(offset, offset * 0.5f * offsetmultiplier);
				case BoxPosition.Evennumber:

					middle = maxskill / 2;
					if(offsetmultiplier < middle)
					{
						offsetmultiplier = -(offsetmultiplier + 1);

						offsetmultiplier *= -1;
					}
					else
					{
						offsetmultiplier -= (middle - 1);
						offsetmultiplier *= -1;
					}


					return new Vector3(offset, offset * 0.5f/2 * offsetmultiplier);


				default:
					return new Vector3(0, 0);
			}


		}

		void OnSceneWillChange()
		{
			if (gameObject.activeSelf)
			{
				if (type2 == false)
		{
					ObjPoolManager.Manager.ReturnObject(gameObject, ObjectType.DescriptionBox);
				}
				else
				{
					ObjPoolManager.Manager.ReturnObject(gameObject, ObjectType.DescriptionBox2);
				}
			}
		}

		void OnMouseEnter()
		{
			HideDescBox();
		}

		public void HideDescBox()
		{
			ClearDescription();
			if (scale != null && scale.IsPlaying())
			{
				scale.Kill();
			}
			gameObject.transform.localScale = Vector3.zero;
			CancelInvoke();
			if (type2 == false)
			{
				ObjPoolManager.Manager.ReturnObject(gameObject, ObjectType.DescriptionBox);
			}
		else
			{
				ObjPoolManager.Manager.ReturnObject(gameObject, ObjectType.DescriptionBox2);
			}
		}

	void ClearDescription()
	{
		title.text = string.Empty;
		description.text = string.Empty;
		StopAllCoroutines();
		// The text is made fully transparent so ShowDetails can fade it up to white or yellow.
		description.color = Color.clear;
		title.color = Color.clear;
	}

	void TitletoSkillType(Card.CardSkillType type, Card card = null)
		{
			int titleID = 0;
			int descID = 0;
			switch (type)
			{
				case Card.CardSkillType.Summon:
					titleID = 114;
					descID = 122;
					break;
				case Card.CardSkillType.Defeat:
					titleID = 115;
					descID = 123;
					break;
				case Card.CardSkillType.Support:
					titleID = 116;
					descID = 124;
					break;
				case Card.CardSkillType.Juggernaut:
					titleID = 117;
					descID = 125;
					break;
				case Card.CardSkillType.Halo:
					titleID = 118;
					descID = 126;
					break;
				case Card.CardSkillType.WorldChanger:
					title.text = "World Changer";
					description.text = "Affects the battlefield, stays in effect until unit is killed";
					break;
				case Card.CardSkillType.Camouflage:
					titleID = 119;
					descID = 127;
					break;
				case Card.CardSkillType.Immortal:
					title.text = "Immortal";
					description.text = "Can't be killed while in the Enforcer row";
					break;
				case Card.CardSkillType.Flash:
					titleID = 120;
					descID = 128;
					break;
				case Card.CardSkillType.Special:
			if (card.allowedZone == Card.Zone.AttackZone)
			{
					titleID = 121;
					descID = 129;
				}
				else
				{
					title.text = string.Empty;
					description.text = all_SkillController.Skillcontroller.GetSkill(card.GetCardSkill(Card.CardSkillType.Special).skillID).GetSkillText();
					description.text = RemoveBackSlash(description.text);
			}

					break;
				default:
					title.text = "Invalid";
					description.text = "Invalid";
					break;
			}


			if (descID != 0)
			{
				if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
				{
					title.text = all_LocalizationController.Localizationcontroller.GetEnText(titleID);
					description.text = all_LocalizationController.Localizationcontroller.GetEnText(descID);
				}
				else
				{
					title.text = all_LocalizationController.Localizationcontroller.GetJpText(titleID);
					description.text = all_LocalizationController.Localizationcontroller.GetJpText(descID);
				}
			}
		}

		string RemoveBackSlash(string desc = "")
		{
			var BackSlashSign = desc.IndexOf('\n');
			if (BackSlashSign > 0)
			{
				desc = desc.Remove(BackSlashSign, 1);
				desc = desc.Insert(BackSlashSign, " ");
			}
			return desc;
		}

		void ScaleDescBox()
		{
			gameObject.SetActive(false);
			gameObject.transform.localScale = new Vector3(sizeModifier, sizeModifier);
			gameObject.SetActive(true);
		}

		void ShowDetails()
		{
			if (type2 == false)
			{
				description.DOColor(Color.white, 0.3f);
				title.DOColor(Color.white, 0.3f);
			}
			else
			{
				description.DOColor(Color.yellow, 0.3f);
				title.DOColor(Color.yellow, 0.3f);
			}
		}
	}
