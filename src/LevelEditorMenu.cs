enum LevelEditorMenu {
	Help,
	Quit,
	Create,
	Load,
	Edit,
	Play,
	Publish,
}
