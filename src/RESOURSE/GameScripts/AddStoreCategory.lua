-- Copied into a mod as ScriptMM/addStoreCategory.lua by MODManager and listed in its
-- modDesc.xml extraSourceFiles. When the game loads the mod, it adds each store category the
-- mod declares under storeItems/newCategories/newCategory (name, imageFilename), titled by the
-- mod's l10n text of the same name.
local modDirectory = g_currentModDirectory
local xmlFile = loadXMLFile("modDesc", modDirectory .. "modDesc.xml")
local i = 0
while true do
    local key = string.format("modDesc.storeItems.newCategories.newCategory(%d)", i)
    if not hasXMLProperty(xmlFile, key) then
        break
    end
    local name = getXMLString(xmlFile, key .. "#name")
    local image = getXMLString(xmlFile, key .. "#imageFilename")
    if name ~= nil and image ~= nil then
        local title = name
        if g_i18n:hasText(name) then
            title = g_i18n:getText(name)
        end
        g_storeManager:addCategory(name, title, image, modDirectory)
    end
    i = i + 1
end
delete(xmlFile)
