/*
 * Describes one image slot in a dialog: a texture, an optional character name and a grayed-out
 * flag. Write-only setters fill the texture from a Resources path, from a character state or from
 * a character logic type. Implicit conversions let a string, a Texture or a Type stand wherever
 * this type is expected.
 */
using System;
using UnityEngine;
using IxveVel.InternalGameCode;

namespace IxveVel.Public {
	public class DialogImageInfo {
		public Texture Texture {
			get;
			set;
		}
		
		public string Path {
			set {
				if ( !string.IsNullOrEmpty( value ) ) {
					Texture = Resources.Load<Texture>( value );
					// A path that loads nothing leaves Texture null and then throws through
					// Assert.
					DebugUtils.Assert( Texture != null, string.Format("Trying to load invalid image: {0}", value) );
				} else {
					Texture = null;
				}
			}
		}
		
		public ICharacterState CharacterState {
			set {
				if ( value != null ) {
					Texture = value.FullBodyTexture;
					CharacterName = value.CharacterInfo.FullName;
				} else {
					Texture = null;
					CharacterName = null;
				}
			}
		}
		
		public Type Character {
			set {
				Type type = value;

				if ( type != null ) {
					// Resolve an existing instance
					ICharacterState characterState = GameState.Instance.FindCharacterByType( type );
					
					// A live character of that type in the game state wins. Only when none matches
					// is a fresh logic instance built, just to read its starting image path and
					// name.
					if ( characterState != null ) {
						CharacterState = characterState;
						return;
					}
					
					// Otherwise create a temporary logic instance.
					ICharacterLogic characterLogic = ConfigTypes.InstantiateCharacterLogic( type );
					CharacterStartingInfo startingInfo = characterLogic.GenerateCharacterStartingInfo();
					Texture = CharacterTexturesCache.GetFullBodyTexture( startingInfo.FullImagePath );
					CharacterName = startingInfo.FullName;
				} else {
					// Unlike the CharacterState setter, a null type clears only Texture and leaves
					// CharacterName as it was.
					Texture = null;
				}
			}
		}
		
		public UntranslatedText CharacterName {
			get;
			set;
		}
		
		public bool GrayedOut = false;

		public static implicit operator DialogImageInfo ( string s ) {
			return new DialogImageInfo()
			{ 
				Path = s 
			};
		}
		
		public static implicit operator DialogImageInfo ( Texture t ) {
			return new DialogImageInfo()
			{ 
				Texture = t
			};
		}
		
		public static implicit operator DialogImageInfo ( Type t ) {
			return new DialogImageInfo()
			{
				Character = t
			};
		}
	}
}
